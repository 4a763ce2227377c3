/*
 * Stores activation programs and their activation codes in a SQLite file, reads them back, and
 * uses them to tag QSOs with awards. Every database method opens its own connection from
 * GetConnString and runs SQL built from the sql_ helpers. Rows are mapped by the two FromReader
 * helpers, whose column order must follow those SELECTs. Read methods log failures and return
 * blank objects or empty lists instead of throwing. ParseComments narrows the program list held in
 * Storage by DXCC, date, band and mode, lets ParseCommentsEngine pick code words out of notes and
 * comments, and appends new 'program@code' entries to the QSO; FindActivation and RebuildAwards
 * re-resolve such entries against stored codes, while AbortChecks stops a parse early and is
 * cleared when a parse ends.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GalvoTra.BL
{
    /// <summary>
    /// The only instance state is AbortChecks; every database method below creates, opens and
    /// closes its own connection, so no connection or transaction outlives a single call.
    /// </summary>
    public class ActivationManagement
    {
        #region Public Fields
        /// <summary>
        /// Abort any check at next cycle
        /// </summary>
        public bool AbortChecks;
        #endregion
        #region ctor
        public ActivationManagement()
        {
        }
        #endregion
        #region public methods
        /// <summary>
        /// Gets the connections string.
        /// </summary>
        /// <returns></returns>
        public string GetConnString()
        {
            // Each call builds a fresh connection from this string, and pooling allows up to 20
            // underlying connections to be reused. That lets nested calls such as GetActivations
            // inside GetActivationPrograms open a second connection while the first reader is
            // still open.
            return "Data Source=" + Constants.Log4OMFolder + @"\activation.l4om;Version=3;Pooling=true;Max Pool Size=20";
        }

        /// <summary>
        /// Returns all the activations
        /// </summary>
        /// <param name="code"></param>
        /// <param name="qsoDate"></param>
        /// <returns></returns>
        public List<QsoActivation> SearchActivation(string code, DateTime qsoDate, int dxcc)
        {
            // Two-level error handling: the inner catch logs with the method name and rethrows,
            // then this outer catch logs again and turns any failure, including a failed Open,
            // into an empty list. Callers therefore can't tell an error from a search with no
            // hits.
            try
            {
                SQLiteConnection m_conn = null;
                try
                {
                    m_conn = new SQLiteConnection(GetConnString());
                    m_conn.Open();
                    SQLiteDataReader reader;
                    string sql = string.Empty;
                    sql = sql_SELECT();
                    // The code is matched with LIKE and wrapped in '%' below, so "123" also finds
                    // "IFF-0123". Dates are compared by their day as yyyy-MM-dd, with or without a
                    // stored time, e.g. 15 March 2021 is '2021-03-15'. An empty or NULL bound means
                    // open-ended, and a row with dxcc 0 matches every DXCC.
                    sql += @" WHERE (qso_activation_code like @Code)
                             AND ((valid_from = '') OR (valid_from IS NULL) OR (date(valid_from) <= @QsoDate))
                             AND ((valid_since = '') OR (valid_since IS NULL) OR (date(valid_since) >= @QsoDate))
                             AND ((dxcc = 0) OR (dxcc=" + dxcc.ToString() + @"))";

                    // In SQL debug mode the statement text is logged before it runs; the bound
                    // values for @Code and @QsoDate are not part of that text.
                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    List<QsoActivation> list = new List<QsoActivation>();

                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        // A null or empty code becomes '%%', which matches every stored code,
                        // leaving only the date and DXCC conditions to filter rows.
                        cmd.Parameters.AddWithValue(@"@Code", "%" + code + "%");
                        // The date is formatted with the invariant culture so it compares as text
                        // against date(...) in the WHERE clause whatever the machine's regional
                        // settings are.
                        cmd.Parameters.AddWithValue(@"@QsoDate", qsoDate.ToString(@"yyyy-MM-dd", CultureInfo.InvariantCulture));
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each row goes through GetActivationFromReader, which reads columns
                            // by position and so depends on the column order of sql_SELECT.
                            list.Add(GetActivationFromReader(reader));
                        }
                        reader.Close();
                    }

                    return list;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"SearchActivation ", ex);
                    throw;
                }
                finally
                {
                    // The connection is closed only when it reached the Open state; one that
                    // failed to open is left for the collector.
                    if (m_conn != null && m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<QsoActivation>();
            }
        }

        /// <summary>
        /// Gets the activation.
        /// </summary>
        /// <param name="qsoActivationProgramCode">The qso activation program code.</param>
        /// <param name="qsoActivationCode">The qso activation code.</param>
        /// <returns></returns>
        public QsoActivation GetActivation(string qsoActivationProgramCode, string qsoActivationCode = "")
        {
            // Same two-level error handling as SearchActivation; the blank QsoActivation made
            // below is returned both when no row matches and when anything fails.
            try
            {
                SQLiteConnection m_conn = null;
                try
                {
                    m_conn = new SQLiteConnection(GetConnString());
                    m_conn.Open();

                    string sql = string.Empty;
                    sql = sql_SELECT();
                    sql += @" WHERE qso_activation_program_code=@QsoActivationProgramCode";

                    // Without an activation code the filter is the program code alone, so every
                    // code of that program is read.
                    if (!string.IsNullOrEmpty(qsoActivationCode))
                    {
                        sql += @" and qso_activation_code=@QsoActivationCode";
                    }

                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    SQLiteDataReader reader;
                    QsoActivation qsoActivationItem = new QsoActivation();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        cmd.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgramCode);
                        if (!string.IsNullOrEmpty(qsoActivationCode))
                        {
                            cmd.Parameters.AddWithValue(@"@QsoActivationCode", qsoActivationCode);
                        }
                        reader = cmd.ExecuteReader();
                        // When several rows match, each overwrites the previous one and the last
                        // row read is returned; with no rows the blank object created above is
                        // returned.
                        while (reader.Read())
                        {
                            qsoActivationItem = GetActivationFromReader(reader);
                        }
                        reader.Close();
                    }

                    return qsoActivationItem;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"GetActivation ", ex);
                    throw;
                }
                finally
                {
                    if (m_conn != null && m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new QsoActivation();
            }
        }

        /// <summary>
        /// Get all the activation for a specific program
        /// </summary>
        /// <param name="qsoActivationProgramCode"></param>
        /// <returns></returns>
        public List<QsoActivation> GetActivations(string qsoActivationProgramCode)
        {
            try
            {
                // The connection is created before the inner try, so a bad connection string is
                // caught by the outer catch, which logs once and returns an empty list.
                SQLiteConnection m_conn = new SQLiteConnection(GetConnString());
                try
                {
                    m_conn.Open();

                    string sql = string.Empty;
                    sql = sql_SELECT();
                    sql += @" WHERE qso_activation_program_code=@QsoActivationProgramCode";

                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    SQLiteDataReader reader;
                    List<QsoActivation> list = new List<QsoActivation>();
                    int counter = 0;
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        cmd.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgramCode);
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                            {
                                list.Add(GetActivationFromReader(reader));
                                counter++;
                            }
                            reader.Close();
                        }
                    return list;
                }
                finally
                {
                    // Dispose both closes the connection and releases it, so no State check is
                    // needed here, unlike the other read methods.
                    m_conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other read methods there is no inner catch here, so a failure is
                // logged only once.
                LogWriter.Write(@"GetActivations", ex);
                return new List<QsoActivation>();
            }
        }

        /// <summary>
        /// Gets the activation program.
        /// </summary>
        /// <param name="qsoActivationProgramCode">The qso activation program code.</param>
        /// <param name="full">if set to <c>true</c> returns also the activations.</param>
        /// <returns></returns>
        public QsoActivationProgram GetActivationProgram(string qsoActivationProgramCode, bool full)
        {
            try
            {
                SQLiteConnection m_conn = null;
                try
                {
                    m_conn = new SQLiteConnection(GetConnString());
                    m_conn.Open();

                    string sql = string.Empty;
                    sql = sql_SELECT_PROGRAM();
                    sql += @" WHERE qso_activation_program_code=@QsoActivationProgramCode";

                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    SQLiteDataReader reader;
                    QsoActivationProgram program = new QsoActivationProgram();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        cmd.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgramCode);
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            program = GetActivationProgramFromReader(reader);
                        }
                        reader.Close();
                    }

                    // With full set, codes are loaded through GetActivations on a separate
                    // connection. If no program row was found, the codes are still requested with
                    // the given code and attached to the blank program.
                    if (full)
                    {
                        program.QsoActivationItems = GetActivations(qsoActivationProgramCode);
                    }

                    return program;
                }
                catch (Exception ex)
                {
                    // This inner catch returns a blank program itself instead of rethrowing, so
                    // the outer catch is reached only by an exception raised in the finally block.
                    LogWriter.Write(@"GetActivationProgram ", ex);
                    return new QsoActivationProgram();
                }
                finally
                {
                    if (m_conn != null && m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new QsoActivationProgram();
            }
        }

        /// <summary>
        /// Gets the activation list.
        /// </summary>
        /// <returns></returns>
        public List<QsoActivationProgram> GetActivationList()
        {
            try
            {
                // Entry and exit are logged at Info level; the exit message sits in the finally
                // block, so it is written after success and after failure alike.
                LogWriter.Write(@"Call GetActivationList", LogWriter.Log4OmLogLevel.Info);
                SQLiteConnection m_conn = null;
                try
                {
                    m_conn = new SQLiteConnection(GetConnString());
                    m_conn.Open();

                    string sql = string.Empty;
                    sql = sql_SELECT_PROGRAM();

                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    SQLiteDataReader reader;
                    List<QsoActivationProgram> list = new List<QsoActivationProgram>();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            list.Add(GetActivationProgramFromReader(reader));
                        }
                        reader.Close();
                    }
                    return list;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"GetActivationList", ex);
                    return new List<QsoActivationProgram>();
                }
                finally
                {
                    if (m_conn != null && m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                    }

                    // Runs after the return value has been chosen in try or catch, just before the
                    // method actually returns.
                    LogWriter.Write(@"Return from GetActivationList", LogWriter.Log4OmLogLevel.Info);
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<QsoActivationProgram>();
            }
        }

        /// <summary>
        /// Gets all the active programs
        /// </summary>
        /// <param name="full">if set to <c>true</c> [full].</param>
        /// <returns></returns>
        public List<QsoActivationProgram> GetActivationPrograms(int dxcc, bool full = false)
        {
            try
            {
                SQLiteConnection m_conn = null;
                try
                {
                    m_conn = new SQLiteConnection(GetConnString());
                    m_conn.Open();

                    string sql = string.Empty;
                    sql = sql_SELECT_PROGRAM();

                    if (Storage.Storage.SQLDebugMode)
                    {
                        LogWriter.Write(sql, LogWriter.Log4OmLogLevel.Verbose);
                    }

                    SQLiteDataReader reader;
                    List<QsoActivationProgram> list = new List<QsoActivationProgram>();
                    QsoActivationProgram program = new QsoActivationProgram();
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, m_conn))
                    {
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            program = GetActivationProgramFromReader(reader);
                            // DxccList holds strings, so the int is compared as its decimal text,
                            // e.g. 248 matches the entry "248" but not "0248". A program with an
                            // empty DxccList is never returned here, while ParseComments lets such
                            // a program through for any DXCC.
                            if (program.DxccList.Contains(dxcc.ToString()))
                            {
                                if (full)
                                {
                                    // GetActivations opens another connection while this reader is
                                    // still open, one extra query per matching program.
                                    program.QsoActivationItems = GetActivations(program.ActivationProgramCode);
                                }

                                list.Add(program);
                            }
                        }
                        reader.Close();
                    }

                    return list;
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"GetActivationPrograms", ex);
                    return new List<QsoActivationProgram>();
                }
                finally
                {
                    if (m_conn != null && m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<QsoActivationProgram>();
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Gets the activation from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private QsoActivation GetActivationFromReader(SQLiteDataReader reader)
        {
            // Columns are read strictly by position, so the order must match sql_SELECT: index 11
            // (valid_from) feeds ValidFrom and index 12 (valid_since) feeds ValidTo. Both dates go
            // through DateTime.Parse with the current culture, and the calls and grid squares come
            // from comma-separated text.
            int counter = 0;
            return new QsoActivation()
                {
                    ActivationProgramCode = reader.GetString(counter++),
                    ActivationCode = reader.GetString(counter++),
                    CustomAward = reader.GetBoolean(counter++),
                    Dxcc = reader.GetInt32(counter++),
                    ActivationCodeDescription = reader.GetString(counter++),
                    ActivationCodeGroup = reader.GetString(counter++),
                    ActivationCodeSubGroup = reader.GetString(counter++),
                    ActivationScore = reader.GetDecimal(counter++),
                    ActivationBonusScore = reader.GetDecimal(counter++),
                    ActivationNote = reader.GetString(counter++),
                    Valid = reader.GetBoolean(counter++),
                    ValidFrom = DateTime.Parse(reader.GetString(counter++)),
                    ValidTo = DateTime.Parse(reader.GetString(counter++)),
                    ActivatorCalls = reader.GetString(counter++).StringToList(','),
                    GridSquares = reader.GetString(counter++).StringToList(',') 
                };
        }

        /// <summary>
        /// Gets the activation program from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private QsoActivationProgram GetActivationProgramFromReader(SQLiteDataReader reader)
        {
            // Reads the fifteen columns of sql_SELECT_PROGRAM by position, index 0 to 14, so any
            // change to that SELECT must be mirrored here.
            int counter = 0;
            QsoActivationProgram result = new QsoActivationProgram()
            {
                ActivationProgramCode = reader.GetString(counter++),
                LastUpdate = DateTime.Parse(reader.GetString(counter++)),
                ProgramUrl = reader.GetString(counter++),
                ValidBands = reader.GetString(counter++).StringToList(','),
                RegExpSearch = new RegularExpressionFilters()
            };
            // Index 4, regexp_search_exp, is stepped over without being read, and RegExpSearch
            // stays a new empty filter set; since SetProgramParameters writes an empty string
            // there, this column carries no data through this class.
            counter++;//[regexp_search_exp],
            result.CustomAward = reader.GetBoolean(counter++);
            result.ActivationProgramDescription = reader.GetString(counter++);
            result.DxccList = reader.GetString(counter++).StringToList(',');
            result.IsPhone = reader.GetBoolean(counter++);
            result.IsCw = reader.GetBoolean(counter++);
            result.IsDigital = reader.GetBoolean(counter++);
            result.ValidFrom = DateTime.Parse(reader.GetString(counter++));
            result.ValidTo = DateTime.Parse(reader.GetString(counter++));
            result.ActivationByCalls = reader.GetBoolean(counter++);
            result.Author = reader.GetString(counter++);
            return result;
        }
        /// <summary>
        /// Fifteen columns in exactly the order GetActivationFromReader reads them; callers append
        /// a WHERE clause directly after the trailing space.
        /// </summary>
        private string sql_SELECT()
        {
            return "SELECT[qso_activation_program_code]," +
                "[qso_activation_code]," +
                "[custom_award]," +
                "[dxcc]," +
                "[description]," +
                "[qso_activation_group]," +
                "[qso_activation_sub_group]," +
                "[activation_score]," +
                "[activation_bonus_score]," +
                "[notes]," +
                "[valid]," +
                "[valid_from]," +
                "[valid_since]," +
                "[qso_activator_calls]," +
                "[worked_grid_square]" +
                " FROM [qso_activation] ";
        }

        /// <summary>
        /// The select statement for the activation programs.
        /// </summary>
        /// <returns></returns>
        private string sql_SELECT_PROGRAM()
        {
            // Fifteen columns in the order GetActivationProgramFromReader reads them;
            // GetActivationList and GetActivationPrograms run it without a WHERE clause and so
            // read every program.
            return "SELECT" +
                "[qso_activation_program_code]," +
                "[last_update]," +
                "[program_url]," +
                "[valid_bands]," +
                "[regexp_search_exp]," +
                "[custom_award]," +
                "[program_description]," +
                "[dxcc_list]," +
                "[is_phone]," +
                "[is_cw]," +
                "[is_digital]," +
                "[valid_from]," +
                "[valid_to]," +
                "[activation_by_calls]," +
                "[author]" +
                " FROM[qso_activation_program] ";
        }
        #endregion
        #region Insert Update Delete

        #region SQL Commands

        #region ProgramActivation
        /// <summary>
        /// The insert statement for an activation program.
        /// </summary>
        /// <returns></returns>
        private string sql_INSERT_PROGRAM_ACTIVATION()
        {
            // Columns and placeholders pair up by position, and every placeholder name must match
            // one added by SetProgramParameters.
            return "INSERT INTO [qso_activation_program] ([qso_activation_program_code],[last_update],[program_url],[valid_bands],[regexp_search_exp],[custom_award],[program_description], [dxcc_list], [is_phone], [is_cw], [is_digital], [valid_from], [valid_to], [activation_by_calls], [author]) "
                 + "VALUES (@QsoActivationProgramCode, @LastUpdate, @ProgramUrl, @ValidBands, @RegExpSearch, @CustomAward, @ActivationProgramDescription, @DxccList, @IsPhone, @IsCw, @IsDigital, @ValidFrom, @ValidTo, @ActivationByCalls, @Author)";
        }
        #endregion

        #region Activation
        /// <summary>
        /// The insert statement for an activation.
        /// </summary>
        /// <returns></returns>
        private string sql_INSERT_ACTIVATION()
        {
            // The model's ValidTo is written into the valid_since column, the same column
            // SearchActivation treats as the upper date bound and GetActivationFromReader reads
            // back into ValidTo.
            return "INSERT INTO [qso_activation] ([qso_activation_program_code],[qso_activation_code],[custom_award],[dxcc],[description],[qso_activation_group],[qso_activation_sub_group],[activation_score],[activation_bonus_score],[notes],[valid],[valid_from],[valid_since],[qso_activator_calls],[worked_grid_square])"
                + "VALUES (@QsoActivationProgramCode, @QsoActivationCode, @CustomAward, @Dxcc, @ActivationCodeDescription, @ActivationCodeGroup, @ActivationCodeSubGroup, @ActivationScore, @ActivationBonusScore, @ActivationNote, @Valid, @ValidFrom, @ValidTo, @ActivatorCalls, @GridSquares)";
        }
        #endregion

        #endregion

        #region SQLParameters

        /// <summary>
        /// Sets the program parameters.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="command">The command.</param>
        private void SetProgramParameters(QsoActivationProgram data, SQLiteCommand command)
        {
            // Lists are stored as comma-joined text, the form that StringToList(',') splits again
            // when reading, so values containing commas would not come back as single entries.
            // Dates and booleans are handed to the provider as .NET values.
            command.Parameters.AddWithValue(@"@QsoActivationProgramCode", data.ActivationProgramCode);
            command.Parameters.AddWithValue(@"@LastUpdate", data.LastUpdate);
            command.Parameters.AddWithValue(@"@ProgramUrl", data.ProgramUrl);
            command.Parameters.AddWithValue(@"@ValidBands", data.ValidBands.ListToString(','));
            // The regular expression column is always written as an empty string, whatever
            // RegExpSearch holds.
            command.Parameters.AddWithValue(@"@RegExpSearch", string.Empty);
            command.Parameters.AddWithValue(@"@CustomAward", data.CustomAward);
            command.Parameters.AddWithValue(@"@ActivationProgramDescription", data.ActivationProgramDescription);
            command.Parameters.AddWithValue(@"@DxccList", data.DxccList.ListToString(','));
            command.Parameters.AddWithValue(@"@IsPhone", data.IsPhone);
            command.Parameters.AddWithValue(@"@IsCw", data.IsCw);
            command.Parameters.AddWithValue(@"@IsDigital", data.IsDigital);
            command.Parameters.AddWithValue(@"@ValidFrom", data.ValidFrom);
            command.Parameters.AddWithValue(@"@ValidTo", data.ValidTo);
            command.Parameters.AddWithValue(@"@ActivationByCalls", data.ActivationByCalls);
            command.Parameters.AddWithValue(@"@Author", data.Author);
            // In SQL debug mode every bound name and value is logged; any error while logging is
            // swallowed so it can't stop the insert that follows.
            if (Storage.Storage.SQLDebugMode)
            {
                try
                {
                    LogWriter.Write("SetProgramParameters", LogWriter.Log4OmLogLevel.Verbose);
                    foreach (SQLiteParameter par in command.Parameters)
                    {
                        LogWriter.Write(par.ParameterName + " -> " + par.Value?.ToString(), LogWriter.Log4OmLogLevel.Verbose);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets the activation parameters.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="command">The command.</param>
        private void SetActivationParameters(QsoActivation data, SQLiteCommand command)
        {
            // Fills the placeholders of sql_INSERT_ACTIVATION with the same fields
            // GetActivationFromReader reads back, the two lists joined by commas.
            command.Parameters.AddWithValue(@"@QsoActivationProgramCode", data.ActivationProgramCode);
            command.Parameters.AddWithValue(@"@QsoActivationCode", data.ActivationCode);
            command.Parameters.AddWithValue(@"@CustomAward", data.CustomAward);
            command.Parameters.AddWithValue(@"@Dxcc", data.Dxcc);
            command.Parameters.AddWithValue(@"@ActivationCodeDescription", data.ActivationCodeDescription);
            command.Parameters.AddWithValue(@"@ActivationCodeGroup", data.ActivationCodeGroup);
            command.Parameters.AddWithValue(@"@ActivationCodeSubGroup", data.ActivationCodeSubGroup);
            command.Parameters.AddWithValue(@"@ActivationScore", data.ActivationScore);
            command.Parameters.AddWithValue(@"@ActivationBonusScore", data.ActivationBonusScore);
            command.Parameters.AddWithValue(@"@ActivationNote", data.ActivationNote);
            command.Parameters.AddWithValue(@"@Valid", data.Valid);
            command.Parameters.AddWithValue(@"@ValidFrom", data.ValidFrom);
            command.Parameters.AddWithValue(@"@ValidTo", data.ValidTo);
            command.Parameters.AddWithValue(@"@ActivatorCalls", data.ActivatorCalls.ListToString(','));
            command.Parameters.AddWithValue(@"@GridSquares", data.GridSquares.ListToString(','));
            if (Storage.Storage.SQLDebugMode)
            {
                try
                {
                    LogWriter.Write("SetActivationParameters", LogWriter.Log4OmLogLevel.Verbose);
                    foreach (SQLiteParameter par in command.Parameters)
                    {
                        LogWriter.Write(par.ParameterName + " -> " + par.Value?.ToString(), LogWriter.Log4OmLogLevel.Verbose);
                    }
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Methods
        #region SaveActivation
        /// <summary>
        /// Replaces one program as a unit: its codes and program row are deleted by program code,
        /// the given program and all its codes are inserted, and the transaction is committed. Any
        /// failure is logged and Rollback is called, but nothing is rethrown, so the caller can't
        /// tell a failed save from a successful one.
        /// </summary>
        public void SaveActivation(QsoActivationProgram qsoActivationProgram)
        {
            SQLiteConnection m_conn = null;
            SQLiteTransaction m_trans = null;
            try
            {
                m_conn = new SQLiteConnection(GetConnString());
                m_conn.Open();
                m_trans = m_conn.BeginTransaction();
                {
                    try
                    {
                        // Codes are deleted before the program row, and both deletes use the code
                        // of the program being saved.
                        using (SQLiteCommand cmd1 = new SQLiteCommand("DELETE from qso_activation where qso_activation_program_code=@QsoActivationProgramCode", m_conn))
                        {
                            cmd1.CommandType = CommandType.Text;
                            cmd1.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgram.ActivationProgramCode);
                            cmd1.ExecuteNonQuery();
                        }
                        using (SQLiteCommand cmd1 = new SQLiteCommand("DELETE from qso_activation_program where qso_activation_program_code=@QsoActivationProgramCode", m_conn))
                        {
                            cmd1.CommandType = CommandType.Text;
                            cmd1.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgram.ActivationProgramCode);
                            cmd1.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("SaveActivation: Can't delete activation program: " + qsoActivationProgram.ActivationProgramCode, ex);
                        throw;
                    }

                    // The helper uses the same connection and transaction and rethrows on failure,
                    // which reaches the outer catch and its Rollback before Commit is ever called.
                    SaveActivationProgramWithActivations(qsoActivationProgram, m_trans, m_conn);

                    m_trans.Commit();
                }

                return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                if (m_trans != null)
                {
                    m_trans.Rollback();
                }
            }
            finally
            {
                // The transaction is disposed after Commit or Rollback, and the connection is
                // closed only if it is still Open.
                if (m_trans != null)
                {
                    m_trans.Dispose();
                }
                if (m_conn != null && m_conn.State == ConnectionState.Open)
                {
                    m_conn.Close();
                }
            }
        }
        #endregion

        #region SaveActivationProgramWithActivations

        /// <summary>
        /// Saves the activation program with its activations.
        /// </summary>
        /// <param name="qsoActivationProgram">The activation program.</param>
        /// <param name="m_trans">The transaction.</param>
        /// <param name="m_conn">The connection.</param>
        private void SaveActivationProgramWithActivations(QsoActivationProgram qsoActivationProgram, SQLiteTransaction m_trans, SQLiteConnection m_conn)
        {
            // Inserts the program row first, then one row per item in QsoActivationItems, all on
            // the caller's connection and transaction, and never commits. A null
            // QsoActivationItems throws at the foreach and is rethrown through the outer catch.
            try
            {
                using (SQLiteCommand command = new SQLiteCommand(sql_INSERT_PROGRAM_ACTIVATION(), m_conn, m_trans))
                {
                    command.CommandType = CommandType.Text;

                    SetProgramParameters(qsoActivationProgram, command);

                    command.ExecuteNonQuery();
                }

                foreach (QsoActivation activationItem in qsoActivationProgram.QsoActivationItems)
                {
                    try
                    {
                        using (SQLiteCommand command = new SQLiteCommand(sql_INSERT_ACTIVATION(), m_conn, m_trans))
                        {
                            // An item without a program code takes the parent's code; this changes
                            // the caller's item object itself, not only the row written.
                            if (string.IsNullOrEmpty(activationItem.ActivationProgramCode))
                            {
                                activationItem.ActivationProgramCode = qsoActivationProgram.ActivationProgramCode;
                            }

                            command.CommandType = CommandType.Text;

                            SetActivationParameters(activationItem, command);

                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure whose message starts with 'column dxcc is not unique' is
                        // treated as a duplicate, logged at Info and skipped, and the loop goes
                        // on. Any other message is logged and rethrown, ending the whole save.
                        if (!ex.Message.StartsWith(@"column dxcc is not unique"))
                        {
                            LogWriter.Write(activationItem.ActivationProgramCode + @" for Activation: " + activationItem.ActivationCode, ex);
                            throw;
                        }
                        else
                        {
                            LogWriter.Write(@"Duplicate " + activationItem.ActivationProgramCode + @" for Activation: " + activationItem.ActivationCode, LogWriter.Log4OmLogLevel.Info);
                        }
                    }
                }

                LogWriter.Write(@"Inserted Activation Program: " + qsoActivationProgram.ActivationProgramCode, LogWriter.Log4OmLogLevel.Verbose);
            }
            catch (Exception ex)
            {
                LogWriter.Write(@"SaveActivationProgramWithActivations: Can't insert activation program: " + qsoActivationProgram.ActivationProgramCode, ex);
                throw;
            }
        }
        #endregion

        #region ClearDatabase
        /// <summary>
        /// Clears the database.
        /// </summary>
        public void ClearDatabase(bool custom, bool official)
        {
            // custom deletes rows flagged custom_award=1 and official those flagged 0, in both
            // tables; both true clears every row with either flag, both false only opens and
            // closes the connection. No transaction is used, so a failure midway leaves earlier
            // deletes in place, and errors are logged twice but not rethrown.
            SQLiteConnection m_conn = null;
            try
            {
                LogWriter.Write(@"Clearing activation data", LogWriter.Log4OmLogLevel.Info);
                m_conn = new SQLiteConnection(GetConnString());
                m_conn.Open();
                try
                {
                    // In each branch the codes are deleted before the programs that own them.
                    if (custom)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM qso_activation WHERE custom_award=1", m_conn))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM qso_activation_program WHERE custom_award=1", m_conn))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                    }

                    if (official)
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM qso_activation WHERE custom_award=0", m_conn))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                        using (SQLiteCommand cmd = new SQLiteCommand("DELETE FROM qso_activation_program WHERE custom_award=0", m_conn))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"ClearDatabase: Cannot delete table: ", ex);
                    throw;
                }

                return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return;
            }
            finally
            {
                // Closes whenever the state is not Closed, a wider check than the Open test used
                // by the read methods.
                if (m_conn != null && m_conn.State != ConnectionState.Closed)
                {
                    m_conn.Close();
                }
            }
        }

        /// <summary>
        /// Clears the data of an activation program.
        /// </summary>
        public void ClearDatabase(string qsoActivationProgramCode)
        {
            // Deletes the codes and then the program row for one program code, without a
            // transaction and without inserting anything afterwards; errors are logged and not
            // rethrown.
            SQLiteConnection m_conn = null;
            try
            {
                LogWriter.Write(@"Clearing data for QSO Provider Program: " + qsoActivationProgramCode, LogWriter.Log4OmLogLevel.Info);
                m_conn = new SQLiteConnection(GetConnString());
                m_conn.Open();
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand("DELETE from qso_activation where qso_activation_program_code=@QsoActivationProgramCode", m_conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgramCode);
                        cmd.ExecuteNonQuery();
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand("DELETE from qso_activation_program where qso_activation_program_code=@QsoActivationProgramCode", m_conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue(@"@QsoActivationProgramCode", qsoActivationProgramCode);
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(@"ClearDatabase: Can't delete QSO Provider Program Code: " + qsoActivationProgramCode, ex);
                    throw;
                }

                return;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return;
            }
            finally
            {
                if (m_conn != null)
                {
                    if (m_conn.State != ConnectionState.Closed)
                    {
                        m_conn.Close();
                    }
                }
            }
        }
        #endregion

        #region ParseCommentsEngine

        /// <summary>
        /// Parses the comments.
        /// </summary>
        /// <param name="comments">The comments to parse.</param>
        /// <returns></returns>
        public List<QsoActivation> ParseCommentsEngine(List<string> comments, List<QsoActivationProgram> ActualList, int dxcc)
        {
            // Two phases: first every word of every comment is reduced to a (prefix, number) pair,
            // then the stored codes of each program in ActualList are reduced the same way and
            // matched against those pairs. The result holds clones of matching stored codes, or an
            // empty list on error or abort.
            try
            {
                List<QsoActivation> result = new List<QsoActivation>();
                // The optional prefix is lazy ('??'), so a digits-only word is tried first with no
                // prefix: '123' gives prefix '' and number 123. 'IFF-123' gives 'IFF' and 123, and
                // 'AB12' has no digits-only form, so it splits greedily into 'AB1' and 2.
                Regex regExp = new Regex(@"^(?:([a-zA-Z0-9]{1,3})-?)??([0-9]{1,5})$", RegexOptions.Compiled);

                // separate the comments per word
                int groupCycle = 1;
                // Holds the raw text of the last word and is never reset between comment strings,
                // so the last word of the notes can serve as the prefix of the first word of the
                // comment.
                string previousWord = string.Empty;
                // Each entry is (prefix, number, running count from 1) in the order the codes were
                // found.
                List<Tuple<string, int, int>> CommCodes = new List<Tuple<string, int, int>>();
                foreach (string strComment in comments)
                {
                    // AbortChecks is polled once per comment string and once per program, not per
                    // word, so a stop takes effect at the next such boundary.
                    if (AbortChecks)
                    {
                        break;
                    }
                    // Words are split on single spaces only, so punctuation stays attached:
                    // 'IFF-123,' fails the pattern because of the comma.
                    foreach (string word in strComment.Split(' ').ToList())
                    {
                        try
                        {
                            // The word is uppercased and '#' and '%' are removed while hyphens are
                            // kept, e.g. '#iff-123' becomes 'IFF-123', giving prefix 'IFF' and
                            // number 123.
                            Match match = regExp.Match(word.ToUpper().Replace(@"#", string.Empty).Replace(@"%", string.Empty));
                            string code = string.Empty;
                            int number = 0;
                            if (match.Success)
                            {
                                if (match.Groups[1].ToString().Length > 0)
                                {
                                    code = match.Groups[1].ToString().Trim();
                                }
                                else
                                {
                                    // Find a program code if there's one
                                    foreach (QsoActivationProgram program in ActualList)
                                    {
                                        // With no prefix, the code comes from the previous word
                                        // only when it equals a program code in ActualList,
                                        // ignoring case and outer spaces. 'IFF 123' gives ('IFF',
                                        // 123), while '123' after an unknown word leaves the code
                                        // empty and is dropped.
                                        if (program.ActivationProgramCode.ToUpper().Trim() == previousWord.Trim().ToUpper())
                                        {
                                            code = previousWord.Trim().ToUpper();
                                            break;
                                        }
                                    }
                                }

                                if (match.Groups[2].ToString().Length > 0)
                                {
                                    // At most five digits, so int.Parse can't overflow; leading
                                    // zeros vanish, so '0123' and '123' both give 123.
                                    number = int.Parse(match.Groups[2].ToString().Trim());
                                }

                                // Only if valid set to the activation list
                                if (!string.IsNullOrEmpty(code) && (number > 0))
                                {
                                    // Only pairs with a non-empty code and a number above 0 are
                                    // kept, so 'IFF-0' is never recorded.
                                    CommCodes.Add(new Tuple<string, int, int>(code, number, groupCycle++));
                                }
                                // previousWord keeps the raw word, so a prefix written as '#IFF'
                                // will not equal the program code 'IFF' in the lookup above.
                                previousWord = word;
                            }
                            else
                            {
                                previousWord = word;
                            }
                        }
                        catch
                        {
                            // A word that throws is skipped, and previousWord keeps the value it
                            // had before that word.
                            continue;
                        }
                    }
                }

                // Process the awards
                foreach (QsoActivationProgram program in ActualList)
                {
                    if (AbortChecks)
                    {
                        break;
                    }
                    // Each program is reloaded from the database with all its codes, one query for
                    // the program and one for its codes; only its program code is taken from the
                    // ActualList entry here.
                    foreach (QsoActivation item in GetActivationProgram(program.ActivationProgramCode, true).QsoActivationItems)
                    {
                        // Codes tied to a different DXCC are skipped; a Dxcc of 0 or below applies
                        // to every DXCC.
                        if ((item.Dxcc == dxcc) || (item.Dxcc <= 0))
                        {
                            string ActCode = string.Empty;
                            int ActNumber = 0;
                            Match match = null;
                            try
                            {
                                // Stored codes lose their hyphens before matching, so 'IFF-0123'
                                // is read as 'IFF0123', giving prefix 'IFF' and number 123. A
                                // stored code with no prefix, such as '0123', takes the item's
                                // program code instead.
                                match = regExp.Match(item.ActivationCode.ToUpper().Replace(@"#", string.Empty).Replace(@"%", string.Empty).Replace(@"-", string.Empty));
                                if (match.Success)
                                {
                                    if (match.Groups[1].ToString().Length > 0)
                                    {
                                        ActCode = match.Groups[1].ToString().Trim();
                                    }

                                    if (string.IsNullOrEmpty(ActCode))
                                    {
                                        ActCode = item.ActivationProgramCode;
                                    }

                                    if (match.Groups[2].ToString().Length > 0)
                                    {
                                        ActNumber = int.Parse(match.Groups[2].ToString().Trim());
                                    }
                                }
                                else
                                {
                                    // A stored code that fails the pattern can never be awarded
                                    // from comments.
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                                continue;
                            }
                            // Add to the awards list
                            foreach (Tuple<string, int, int> commActivation in CommCodes)
                            {
                                if (match.Success)
                                {
                                    // A comment pair matches when its prefix equals ActCode, or
                                    // equals it once the program code is removed from the prefix,
                                    // and its number equals ActNumber. Comment 'IFF-123' gives
                                    // ('IFF', 123) and so matches stored 'IFF-0123'.
                                    if ((ActCode == commActivation.Item1) || (ActCode == commActivation.Item1.Replace(item.ActivationProgramCode, string.Empty)))
                                    {
                                        if (ActNumber == commActivation.Item2)
                                        {
                                            result.Add((QsoActivation)item.Clone());
                                            // Removing the matched pair means one comment code
                                            // awards at most one stored code. Changing CommCodes
                                            // inside its own foreach works only because the loop
                                            // breaks right after; the clone keeps result items
                                            // apart from the reloaded objects.
                                            CommCodes.Remove(commActivation);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // A stop requested during the award phase discards any matches already collected.
                if (AbortChecks)
                {
                    return new List<QsoActivation>();
                }

                return result;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<QsoActivation>();
            }
            finally
            {
                // AbortChecks is cleared on every exit path, so a stop request affects only the
                // run in progress. A stop set while no parse is running makes the next run return
                // an empty list at its first check.
                AbortChecks = false;
            }
        }
        #endregion

        #region ParseComments

        /// <summary>
        /// Parses the comments.
        /// </summary>
        /// <param name="qso">The qso.</param>
        /// <param name="CheckNotes">if set to <c>true</c> [check notes].</param>
        /// <param name="CheckComments">if set to <c>true</c> [check comments].</param>
        /// <returns></returns>
        public string ParseComments(QSO qso, bool CheckNotes, bool CheckComments)
        {
            // Returns a log line naming the awards added, or an empty string when nothing was
            // added, nothing could be scanned, or an error occurred.
            try
            {
                List<string> comments = new List<string>();

                // Add the notes to the list
                if (!string.IsNullOrEmpty(qso.Notes))
                {
                    if (CheckNotes)
                    {
                        comments.Add(qso.Notes);
                    }
                }

                // Add the comment to the list
                if (!string.IsNullOrEmpty(qso.Comment))
                {
                    if (CheckComments)
                    {
                        comments.Add(qso.Comment);
                    }
                }

                // With neither notes nor comment to scan, the method returns before touching the
                // award list or the QSO state.
                if (comments.Count == 0)
                {
                    return string.Empty;
                }

                // Select the possible programs
                List<QsoActivationProgram> actualList = new List<QsoActivationProgram>();
                // Candidates come from the program list held in Storage. Each test below drops a
                // program with continue, and programs that pass are cloned so the engine works on
                // its own copies.
                foreach (QsoActivationProgram program in Storage.Storage.TheActivationProgramList)
                {
                    // Dxcc
                    if (int.Parse(qso.Dxcc) == 0)
                    {
                        // qso.Dxcc is parsed as an int, and text that isn't a number throws into
                        // the outer catch. DXCC 0 accepts only programs with no DXCC list; any
                        // other value accepts programs with no list or with that value in their
                        // list, compared as text.
                        if (program.DxccList.Count > 0)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (program.DxccList.Count > 0 && !program.DxccList.Contains(qso.Dxcc))
                        {
                            continue;
                        }
                    }
                    //Dates
                    if (qso.QsoDate.ConvertDateTime() >= program.ValidFrom && qso.QsoDate.ConvertDateTime() <= program.ValidTo)
                    {
                        //Bands
                        if (string.IsNullOrEmpty(qso.Band))
                        {
                            // Reached only when the QSO date lies inside the program's ValidFrom
                            // to ValidTo window, both ends included. An empty band list accepts
                            // every band, and a QSO without a band only gets programs that have no
                            // band list.
                            if (program.ValidBands.Count > 0)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (program.ValidBands.Count > 0 && !program.ValidBands.Contains(qso.Band))
                            {
                                continue;
                            }
                        }
                        //Mode
                        Mode mode = new Mode(qso.Mode);
                        // Only CW, DIGITAL and PHONE are checked against the program flags, and
                        // any other ModeType passes. A continue inside this switch moves on to the
                        // next program, not out of the switch.
                        switch (mode.ModeType)
                        {
                            case BandPlanEmissionTypeEnum.CW:
                                if (!program.IsCw)
                                {
                                    continue;
                                }
                                break;

                            case BandPlanEmissionTypeEnum.DIGITAL:
                                if (!program.IsDigital)
                                {
                                    continue;
                                }
                                break;

                            case BandPlanEmissionTypeEnum.PHONE:
                                if (!program.IsPhone)
                                {
                                    continue;
                                }
                                break;
                        }

                        // Added only after every filter above has passed.
                        actualList.Add((QsoActivationProgram)program.Clone());
                    }
                }
                // The same parsed DXCC is passed on, so the engine's per-code DXCC check uses the
                // QSO's value.
                List<QsoActivation> result = ParseCommentsEngine(comments, actualList, int.Parse(qso.Dxcc));

                // The current awards are split on ';' into a list that new entries are appended
                // to.
                List<string> currentAwards = qso.QsoAwards.StringToList(';');
                string info = qso.LogInformation();
                foreach (QsoActivation award in result)
                {
                    // Each result becomes 'RealProgramCode@ActivationCode'. An entry already in
                    // the list is not added again; a new one marks the QSO for update and is
                    // appended to info after a '-'.
                    string newAward = award.RealProgramCode;
                    newAward = newAward + "@" + award.ActivationCode;
                    if (!currentAwards.Contains(newAward.Trim()))
                    {
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                        currentAwards.Add(newAward);
                        info = info + @"-" + newAward;
                    }
                }
                // The list is written back even when nothing was added, re-joined with ';'.
                qso.QsoAwards = currentAwards.ListToString(';');
                // qso.Dirty is not reset here, so a QSO that was already dirty on entry returns
                // info even when nothing was added.
                if (qso.Dirty)
                {
                    return info;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return string.Empty;
            }
            finally
            {
                // Clears AbortChecks again, including on the early return and on errors raised
                // before the engine ran.
                AbortChecks = false;
            }
        }
        #endregion

        #region Find Award
        /// <summary>
        /// Finds the activation.
        /// </summary>
        /// <param name="programCode">The program code.</param>
        /// <param name="activationCode">The activation code.</param>
        /// <returns></returns>
        public QsoActivation FindActivation(string programCode, string activationCode)
        {
            // Resolves a program and code pair to a stored code: the exact row first, then a loose
            // match on prefix and number, and otherwise the inputs are echoed back.
            try
            {
                // Try the exact match first
                QsoActivation exact = GetActivation(programCode, activationCode);
                // An empty activationCode makes GetActivation filter by program only, so whatever
                // code of that program is read last counts as an exact match here.
                if (!exact.IsEmpty)
                {
                    return (QsoActivation)exact.Clone();
                }

                // We have to try a partial match
                List<QsoActivation> activations = GetActivations(programCode);
                // Unlike the parser's pattern, the prefix here is greedy: '12345' splits into
                // prefix '123' and number 45, '12' into '1' and 2, and 'IFF-123' into 'IFF' and
                // 123. Only a one-digit input such as '7' leaves the prefix empty.
                Regex regExp = new Regex(@"^(?:([a-zA-Z0-9]{1,3})-?)?([0-9]{1,5})$", RegexOptions.Compiled);
                // The input keeps its hyphens while stored codes lose theirs; an input that fails
                // the pattern skips the loose search and falls through to the echo.
                Match match = regExp.Match(activationCode.ToUpper().Replace(@"#", string.Empty).Replace(@"%", string.Empty));
                string stringToSearch = string.Empty;
                int numberToSearch = 0;
                if (match.Success)
                {
                    if (match.Groups[1].ToString().Length > 0)
                    {
                        stringToSearch = match.Groups[1].ToString().Trim();
                    }

                    if (match.Groups[2].ToString().Length > 0)
                    {
                        numberToSearch = int.Parse(match.Groups[2].ToString().Trim());
                    }

                    // Step trough each item
                    foreach (QsoActivation activation in activations)
                    {
                        // Check if the activation has a valid format and return only those who matches
                        string ActCode = string.Empty;
                        int ActNumber = 0;
                        Match match2 = null;
                        try
                        {
                            // Stored 'IFF-0123' becomes 'IFF0123', giving prefix 'IFF' and number
                            // 123, which matches the input 'IFF-123'. An empty prefix falls back
                            // to the program code.
                            match2 = regExp.Match(activation.ActivationCode.ToUpper().Replace(@"#", string.Empty).Replace(@"%", string.Empty).Replace(@"-", string.Empty));
                            if (match2.Success)
                            {
                                if (match2.Groups[1].ToString().Length > 0)
                                {
                                    ActCode = match2.Groups[1].ToString().Trim();
                                }
                                if (string.IsNullOrEmpty(ActCode))
                                {
                                    ActCode = activation.ActivationProgramCode;
                                }
                                if (match2.Groups[2].ToString().Length > 0)
                                {
                                    ActNumber = int.Parse(match2.Groups[2].ToString().Trim());
                                }

                                // Prefix and number must both be equal; the first matching row
                                // wins, and only its two codes are copied into a new object.
                                if (stringToSearch == ActCode && numberToSearch == ActNumber)
                                {
                                    return new QsoActivation(activation.ActivationProgramCode, activation.ActivationCode);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // With no match, a new QsoActivation carrying the given codes is returned, so the
                // entry keeps its current spelling.
                return new QsoActivation(programCode, activationCode);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new QsoActivation(programCode, activationCode);
            }
        }

        /// <summary>
        /// Rebuilds the awards.
        /// </summary>
        /// <param name="qso">The qso.</param>
        /// <returns></returns>
        public string RebuildAwards(QSO qso)
        {
            // Re-resolves each 'program@code' entry of the QSO's award list through FindActivation
            // and rewrites the list in reference form, reporting each entry whose text changed.
            try
            {
                List<QsoActivation> AwardList = new List<QsoActivation>();
                List<string> existingData = qso.QsoAwards.StringToList(';');
                string info = qso.LogInformation();
                foreach (string award in existingData)
                {
                    // Each entry is split at '@': the first part is the program and the second the
                    // code, and text after a second '@' is ignored. An entry without '@' throws
                    // here, so the method returns an empty string with QsoAwards not yet
                    // rewritten.
                    QsoActivation activation = FindActivation(award.Split('@')[0], award.Split('@')[1]);
                    // The old entry and the new reference are compared as exact text; any
                    // difference is logged, marks the QSO for update, and adds 'old -> new' to
                    // info after '; '.
                    if (award != activation.ToReference())
                    {
                        LogWriter.Write(qso.LogInformation() + " - Changed Award from: " + award + " -> " + activation.ToReference(), LogWriter.Log4OmLogLevel.Info);
                        info = info + @"; " + award + @" -> " + activation.ToReference();
                        qso.Dirty = true;
                        qso.Action = QsoAction.Update;
                    }
                    AwardList.Add(activation);
                }

                // The list is rebuilt from scratch in the original order, duplicates included,
                // each reference followed by ';' with the last one trimmed, e.g. two entries give
                // 'A;B' and none give an empty string.
                qso.QsoAwards = string.Empty;
                foreach (QsoActivation activation in AwardList)
                {
                    qso.QsoAwards = qso.QsoAwards + activation.ToReference() + @";";
                }
                qso.QsoAwards = qso.QsoAwards.TrimEnd(';');
                // info always starts with the QSO's log information, so unlike ParseComments it is
                // not empty when nothing changed.
                return info;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return string.Empty;
            }
        }
        #endregion
        #endregion
        #endregion
    }

}
