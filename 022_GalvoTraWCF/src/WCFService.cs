/*
 * Serves logbook operations to other clients over WCF. It can page QSO records, filtered by QSL
 * sent status and route, either as Log objects or as ADIF text. It merges a single ADIF-described
 * QSO into the current database, and it passes edit and add requests to whatever subscribes to two
 * static events. Each read or merge gets the current database from DatabaseManagement inside a
 * using block, so the database object is disposed before results are paged or converted.
 * Exceptions are written through LogWriter and become an empty result or false instead of reaching
 * the client.
 */
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using System;
using System.Collections.Generic;
using System.ServiceModel;
  
namespace GalvoTra.WCF
{
    /// <summary>
    /// This WCF service supplies the connections to the other clients with the current database
    /// </summary>
    /// <seealso cref="GalvoTra.WCF.IWCFService" />

    public class WCFService : IWCFService
    {
        #region Declarations
        /// <summary>
        /// The open edit form event
        /// </summary>
        /// <value>
        /// The open edit form event.
        /// </value>
        public static event EventHandler<CustomEventArgs> OpenEditFormEvent;

        /// <summary>
        /// The add qso event
        /// </summary>
        /// <value>
        /// The add qso event.
        /// </value>
        public static event EventHandler<CustomEventQsoArgs> AddQsoEvent;
        #endregion


        #region Public Methods
        /// <summary>
        /// Tests the connection to the service
        /// </summary>
        /// <returns></returns>
        public bool ConnectionTest()
        {
            // Constant reply; the client learns only that the call reached the service.
            return true;
        }

        /// <summary>
        /// Returns a QSLList from the current database
        /// </summary>
        /// <param name="qslSent">The QSL sent.</param>
        /// <param name="qslSentVia">The QSL sent via.</param>
        /// <param name="start">The start.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public Log GetQslList(string qslSent, string qslSentVia, int start, int count)
        {
            LogWriter.Write(StringResolver.Resolve(-2126950204) + qslSent + StringResolver.Resolve(-2126950177) + qslSentVia + StringResolver.Resolve(-2126950157) + start.ToString() + StringResolver.Resolve(-2126950270) + count.ToString(), LogWriter.Log4OmLogLevel.Debug);

            // Created before the try so the catch path still returns an empty Log instead of null.
            Log mergedLog = new Log();

            try
            {
                Log log;

                QueryParameters parms = new QueryParameters();

                // Only the first character of each filter value becomes the parameter value, so
                // for example "Requested" filters on "R"; a null or empty argument adds no filter.
                if (!string.IsNullOrEmpty(qslSent))
                {
                    QueryParameter parm = new QueryParameter();
                    parm.TableColumn = StringResolver.Resolve(-2126950255);
                    parm.ParamName = StringResolver.Resolve(-2126950255);
                    parm.ParamOperator = StringResolver.Resolve(-2126950241);
                    parm.ParamValue = qslSent.Substring(0, 1);
                    parms.Add(parm);
                }

                if (!string.IsNullOrEmpty(qslSentVia))
                {
                    QueryParameter parm = new QueryParameter();
                    parm.TableColumn = StringResolver.Resolve(-2126950233);
                    parm.ParamName = StringResolver.Resolve(-2126950233);
                    parm.ParamOperator = StringResolver.Resolve(-2126950241);
                    parm.ParamValue = qslSentVia.Substring(0, 1);
                    parms.Add(parm);
                }

                log = new Log();
                using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                {
                    // With no filters the unfiltered GetLog overload loads the whole log.
                    if (parms.Count > 0)
                    {
                        log = database.GetLog(parms);
                    }
                    else
                    {
                        log = database.GetLog();
                    }
                }

                // Sorting before paging keeps the same start index pointing at the same records
                // across successive calls.
                log.Sort();

                // A start equal to log.Count passes this check but the loop below does not run, so
                // both cases yield an empty Log.
                if (start > log.Count)
                {
                     return mergedLog;
                }

                // j counts copied entries and is checked after each add. For example, start 10,
                // count 5 and a 12-entry log copies indices 10 and 11 and returns two entries. A
                // count of zero still copies one entry.
                int j = 0;
                for (int i = start; i < log.Count; i++)
                {
                    // Each entry is added as the result of its Clone call rather than as the
                    // loaded instance.
                    mergedLog.Add((QSO)log[i].Clone());

                    j++;

                    if (j >= count)
                    {
                        break;
                    }
                }

                return mergedLog;
            }
            catch (Exception ex)
            {
                // A negative start fails on indexing and lands here, and the entries copied so far
                // are returned.
                LogWriter.Write(StringResolver.Resolve(-2126950216) + qslSent + StringResolver.Resolve(-2126950177) + qslSentVia + StringResolver.Resolve(-2126950157) + start.ToString() + StringResolver.Resolve(-2126950270) + count.ToString(), ex);
            }

            return mergedLog;
        }

        /// <summary>
        /// Gets the QSL adif.
        /// </summary>
        /// <param name="qslSent">The QSL sent.</param>
        /// <param name="qslSentVia">The QSL sent via.</param>
        /// <param name="start">The start.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public string GetQslAdif(string qslSent, string qslSentVia, int start, int count)
        {
            LogWriter.Write(StringResolver.Resolve(-2126950055) + qslSent + StringResolver.Resolve(-2126950177) + qslSentVia + StringResolver.Resolve(-2126950157) + start.ToString() + StringResolver.Resolve(-2126950270) + count.ToString(), LogWriter.Log4OmLogLevel.Debug);

            Log log;
            AdifManagement adifManagement;
            string str;
            // The ADIF variant builds the same filters and page as GetQslList but keeps the
            // database's order without calling Sort.
            Log mergedLog = new Log();

            try
            {
                QueryParameters parms = new QueryParameters();

                if (!string.IsNullOrEmpty(qslSent))
                {
                    QueryParameter parm = new QueryParameter();
                    parm.TableColumn = StringResolver.Resolve(-2126950255);
                    parm.ParamName = StringResolver.Resolve(-2126950255);
                    parm.ParamOperator = StringResolver.Resolve(-2126950241);
                    parm.ParamValue = qslSent.Substring(0, 1);
                    parms.Add(parm);
                }

                if (!string.IsNullOrEmpty(qslSentVia))
                {
                    QueryParameter parm = new QueryParameter();
                    parm.TableColumn = StringResolver.Resolve(-2126950233);
                    parm.ParamName = StringResolver.Resolve(-2126950233);
                    parm.ParamOperator = StringResolver.Resolve(-2126950241);
                    parm.ParamValue = qslSentVia.Substring(0, 1);
                    parms.Add(parm);
                }

                log = new Log();
                using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                {
                    if (parms.Count > 0)
                    {
                        log = database.GetLog(parms);
                    }
                    else
                    {
                        log = database.GetLog();
                    }
                }

                // Out-of-range starts give an empty string rather than an ADIF document with no
                // records.
                if (start > log.Count)
                {
                    return string.Empty;
                }

                int j = 0;
                for (int i = start; i < log.Count; i++)
                {
                    mergedLog.Add((QSO)log[i].Clone());

                    j++;

                    if (j >= count)
                    {
                        break;
                    }
                }

                adifManagement = new AdifManagement();
                // The selected page is written as ADIF 3.x text. The boolean flags are passed to
                // AdifManagement unchanged.
                str = adifManagement.WriteToADIF(mergedLog, true, AdifManagement.AdifVersion.Version3x, false);
            }
            catch (Exception ex)
            {
                LogWriter.Write(StringResolver.Resolve(-2126950216) + qslSent + StringResolver.Resolve(-2126950177) + qslSentVia + StringResolver.Resolve(-2126950157) + start.ToString() + StringResolver.Resolve(-2126950270) + count.ToString(), ex);
                // Any failure in querying, paging or writing yields an empty string, the same
                // value as an out-of-range start.
                str = string.Empty;
            }
            return str;
        }

        /// <summary>
        /// Updates the qso.
        /// </summary>
        /// <param name="adif">The adif.</param>
        /// <returns></returns>
        public bool UpdateQSO(string adif)
        {
            try
            {
                Log log = new Log();
                AdifManagement adifManagement = new AdifManagement();

                // Only one QSO is read from the text; a record flagged IsError or lacking a Call
                // is rejected with false and no log entry.
                QSO qso = adifManagement.ImportSingleQSOFromAdif(adif);

                if (!qso.IsError && !string.IsNullOrEmpty(qso.Call))
                {
                    // MergeLogs takes a Log, so the single QSO is wrapped in a one-entry list.
                    log.Add(qso);
                    try
                    {
                        using (AbstractDatabase database = DatabaseManagement.GetCurrentDatabase())
                        {
                            database.MergeLogs(log);
                        }
                        // Statistics are recalculated through the static CurrentDatabase after the
                        // using block has disposed its own database object.
                        DatabaseManagement.CurrentDatabase.RecalculateStatistics();
                        LogWriter.Write(StringResolver.Resolve(-2126950028) + qso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                        return true;
                    }
                    catch (Exception ex2)
                    {
                        // The inner catch separates merge and statistics failures from parsing
                        // failures, which reach the outer catch with a different message.
                        LogWriter.Write(StringResolver.Resolve(-2126950119), ex2);
                        return false;
                    }
                }
                
                return false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(StringResolver.Resolve(-2126950087), ex);
                return false;
            }
        }

        /// <summary>
        /// Edit the QSO with the specified qsoId value
        /// </summary>
        /// <param name="qsoId">The qso identifier.</param>
        /// <returns></returns>
        public bool EditQSO(long qsoId)
        {
            try
            {
                // Open an edit window with a QSO record.

                CustomEventArgs args = new CustomEventArgs();
                // The id travels as text in Message, so the handler must parse it back into a
                // long.
                args.Message = qsoId.ToString();
                
                // Invoked without a null check; with no subscriber this throws, and the catch
                // below returns false.
                OpenEditFormEvent(null, args);

                LogWriter.Write(StringResolver.Resolve(-2126949934) + qsoId.ToString(), LogWriter.Log4OmLogLevel.Info);
                    
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(StringResolver.Resolve(-2126950007), ex);
                return false;
            }
        }

        /// <summary>
        /// Adds the QSO.
        /// </summary>
        /// <param name="adif">The adif.</param>
        /// <returns></returns>
        public bool AddQSO(string adif)
        {
            try
            {
                AdifManagement adifManagement = new AdifManagement();
                // Unlike UpdateQSO, the text may hold several records, and each one is handled in
                // turn.
                List<QSO> imports = adifManagement.ImportAdif(adif, false, false, false);
                foreach (QSO mergedQso in imports)
                {
                    // Each received date is kept only when its status equals one of two resolved
                    // values and is cleared otherwise. Sent dates, below, are kept for a single
                    // value. This runs before the error check, so rejected records are changed
                    // too.
                    if ((mergedQso.QslRcvd != StringResolver.Resolve(-2126949976)) && (mergedQso.QslRcvd != StringResolver.Resolve(-2126949968))) { mergedQso.Qslrdate = string.Empty; }
                    if ((mergedQso.EqslQslRcvd != StringResolver.Resolve(-2126949976)) && (mergedQso.EqslQslRcvd != StringResolver.Resolve(-2126949968))) { mergedQso.EqslQslrdate = string.Empty; }
                    if ((mergedQso.LotwQslRcvd != StringResolver.Resolve(-2126949976)) && (mergedQso.LotwQslRcvd != StringResolver.Resolve(-2126949968))) { mergedQso.LotwQslrdate = string.Empty; }
                    if (mergedQso.QslSent != StringResolver.Resolve(-2126949976)) { mergedQso.Qslsdate = string.Empty; }
                    if (mergedQso.EqslQslSent != StringResolver.Resolve(-2126949976)) { mergedQso.EqslQslsdate = string.Empty; }
                    if (mergedQso.LotwQslSent != StringResolver.Resolve(-2126949976)) { mergedQso.LotwQslsdate = string.Empty; }

                    // Records that are flagged or have no Call are only logged and skipped. The
                    // loop continues with the rest.
                    if (!mergedQso.IsError && !string.IsNullOrEmpty(mergedQso.Call))
                    {
                        // With no subscriber the QSO is logged as an error and dropped, but the
                        // method still goes on.
                        if (AddQsoEvent != null)
                        {
                            CustomEventQsoArgs args = new CustomEventQsoArgs();
                            args.qso = mergedQso;

                            LogWriter.Write(StringResolver.Resolve(-2126949960) + adif, LogWriter.Log4OmLogLevel.Debug);

                            // Runs synchronously on the service thread, so a handler exception
                            // aborts the remaining records and reaches the outer catch.
                            AddQsoEvent(null, args); // invoke the QSO add event method

                            LogWriter.Write(StringResolver.Resolve(-2126948752) + mergedQso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                        }
                        else
                        {
                            LogWriter.Write(StringResolver.Resolve(-2126948838), LogWriter.Log4OmLogLevel.Error);
                        }
                    }
                    else
                    {
                        LogWriter.Write(StringResolver.Resolve(-2126948653) + mergedQso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                    }
                }
                 // True means the text was imported and walked, not that any QSO was accepted or
                 // handled by a subscriber.
                 return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(StringResolver.Resolve(-2126948616), ex);
                return false;
            }
        }
        #endregion
    }
}
