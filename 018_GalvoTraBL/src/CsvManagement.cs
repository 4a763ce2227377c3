/*
 * Writes a Log of QSO contacts to delimited text files and reads Bratavex-format lines back to
 * match them against the current database. ExportCsv builds one row per contact from a list of
 * view columns, reading each value by reflection. ExportBratavexActivator and ExportBratavexChaser
 * write a fixed comma layout of up to ten fields, led by a V2 or VE tag. ImportBratavexLog splits
 * each V2 line and looks up the contact by station, call, a one-hour time window and, when known,
 * band and mode; it then updates a single match, saves a new contact when none is found, or
 * reports several matches. The exports raise WorkedEvent per contact, flush every 100 rows and end
 * with OperationCompletedEvent, while the import announces its line count through RecordCountEvent
 * and reports progress only through WorkedEvent.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace GalvoTra.BL
{
    /// <summary>
    /// Every method raises these events synchronously while it runs, so handlers must be subscribed
    /// before the call; counters and files are locals, so nothing from one run carries into the
    /// next.
    /// </summary>
    public class CsvManagement
    {
        /// <summary>
        /// value carries the running contact or line count; message is empty for a normal step and
        /// holds an error or status text otherwise, such as ex.Message for a contact that failed to
        /// export.
        /// </summary>
        public delegate void RecordWorkedHandler(int value, string message);
        public event RecordWorkedHandler WorkedEvent;

        /// <summary>
        /// Raised once by ImportBratavexLog with the number of text lines read, before any line is
        /// handled, so a listener can size its progress display.
        /// </summary>
        public delegate void RecordCountHandler(int value);
        public event RecordCountHandler RecordCountEvent;

        /// <summary>
        /// ResultOk is true with a null second argument after a finished export, or false with the
        /// caught exception when the file could not be created or written; the import never raises
        /// it.
        /// </summary>
        public delegate void OperationCompletedHandler(bool ResultOk, object exception);
        public event OperationCompletedHandler OperationCompletedEvent;

        public EventArgs e = null;

        /// <summary>
        /// A failure on one contact drops only that row and the run goes on; a failure creating or
        /// writing the file ends the run through the outer catch with a false completion.
        /// </summary>
        public void ExportCsv(Log log, string fileName, ViewConfigurations viewConfig, string separator, bool printHeader)
        {
            LogWriter.Write("CsvManagement. Iniciando exportación de log: " + fileName, LogWriter.Log4OmLogLevel.Trace);
            try
            {
                StringBuilder singleLine;
                using (StreamWriter stFile = new StreamWriter(fileName))
                {
                    // Counts every contact visited, failed ones included, and drives both the
                    // progress value and the periodic flush below.
                    int line = 0;

                    singleLine = new StringBuilder();
                    if (printHeader)
                    {
                        foreach (ViewConfiguration component in viewConfig)
                        {
                            singleLine.Append(component.ColumnName + separator);
                        }
                        // Every name was followed by the separator and Substring drops the final
                        // character, so with a one-character separator such as ';' the row ends on
                        // the last name. With no columns the length is -1, Substring throws and
                        // the outer catch reports a failed export.
                        stFile.WriteLine(singleLine.ToString().Substring(0, singleLine.Length - 1));

                        // A fresh builder keeps the header text from being prefixed to the first
                        // data row.
                        singleLine = new StringBuilder();
                    }

                    foreach (QSO qso in log)
                    {
                        line++;
                        try
                        {
                            foreach (ViewConfiguration component in viewConfig)
                            {
                                // A column whose id names no public property of QSO (the view's
                                // own columns, such as Number) is written as an empty cell.
                                PropertyInfo property = typeof(QSO).GetProperty(component.ColumnId);
                                if (property == null)
                                {
                                    singleLine.Append(separator);
                                    continue;
                                }

                                // Newlines and the separator inside a value become spaces, so a
                                // cell can never split its row or shift later columns. Date and
                                // Time values pass through Functions.ConvertDate or ConvertTime
                                // first; all other types use the plain string. A null property
                                // value throws on ToString, sending the whole contact to the catch
                                // below.
                                switch (component.ConfigType)
                                {
                                    case ItemType.String:
                                        singleLine.Append(property.GetValue(qso, null).ToString().Replace(Environment.NewLine, " ").Replace(separator, " ") + separator);
                                        break;

                                    case ItemType.Date:
                                        singleLine.Append(Functions.ConvertDate(property.GetValue(qso, null).ToString()).Replace(Environment.NewLine, " ").Replace(separator, " ") + separator);
                                        break;

                                    case ItemType.Time:
                                        singleLine.Append(Functions.ConvertTime(property.GetValue(qso, null).ToString()).Replace(Environment.NewLine, " ").Replace(separator, " ") + separator);
                                        break;

                                    default:
                                        singleLine.Append(property.GetValue(qso, null).ToString().Replace(Environment.NewLine, " ").Replace(separator, " ") + separator);
                                        break;
                                }

                            }
                            // The row is written only after every cell was built, so a contact
                            // that throws midway leaves no partial row in the file.
                            stFile.WriteLine(singleLine.ToString().Substring(0, singleLine.Length - 1));
                            // Exceptions from subscribers are swallowed here and at every other
                            // raise in the exports, so a failing handler can neither stop the
                            // export nor turn a written row into a reported error.
                            try { WorkedEvent?.Invoke(line, string.Empty); }
                            catch { }
                        }
                        catch (Exception ex)
                        {
                            // A failed contact is logged with its details and reported with the
                            // exception message under its line number; the loop then continues
                            // with the next contact.
                            LogWriter.Write("CsvManagement. Error exportando el registro: " + qso.LogInformation(), ex);
                            try { WorkedEvent?.Invoke(line, ex.Message); }
                            catch { }
                        }
                        finally
                        {
                            // Runs on success and failure alike, so leftover text from a failed
                            // contact is discarded rather than prefixed to the next row.
                            singleLine = new StringBuilder();
                        }

                        // Flushes after the 100th, 200th and so on contact, failed ones counted,
                        // so written rows reach the file in batches during long exports.
                        if (line % 100 == 0)
                        {
                            stFile.Flush();
                        }
                    }

                    // Flushing and closing happen before the success event, so a listener that
                    // opens the file sees its full content; the Dispose that follows from the
                    // using block then has nothing left to do.
                    stFile.Flush();
                    stFile.Close();

                    try { OperationCompletedEvent?.Invoke(true, null); }
                    catch { }
                    LogWriter.Write("CsvManagement. Finalizando exportación", LogWriter.Log4OmLogLevel.Trace);
                }
            }
            catch (Exception ex)
            {
                // The failure is reported to listeners first and logged afterwards, with no row
                // count attached.
                try { OperationCompletedEvent?.Invoke(false, ex); }
                catch { }
                LogWriter.Write("CsvManagement. Error creando el archivo CSV", ex);
            }
        }

        /// <summary>
        /// Per contact writes V2, station, own reference, date, four-digit time, frequency, mode,
        /// call, worked reference and an optional quoted comment. An empty log returns before the
        /// file is created and without any completion event.
        /// </summary>
        public void ExportBratavexActivator(Log log, string fileName)
        {
            LogWriter.Write("CsvManagement. Iniciando exportación de log: " + fileName, LogWriter.Log4OmLogLevel.Trace);
            try
            {
                if (log.Count == 0)
                {
                    LogWriter.Write("CsvManagement. No hay QSO's para exportar", LogWriter.Log4OmLogLevel.Trace);
                    return;
                }

                // Sorts the caller's own Log in place by its Sort comparison and then reverses it,
                // so the caller sees this new order after the export.
                log.Sort();
                log.Reverse();

                StringBuilder singleLine;
                using (StreamWriter stFile = new StreamWriter(fileName))
                {
                    int line = 0;

                    singleLine = new StringBuilder();

                    foreach (QSO qso in log)
                    {
                        line++;
                        try
                        {
                            singleLine.Append("V2,");
                            singleLine.Append(qso.StationCallsign + ",");
                            singleLine.Append(qso.MyBratavexRef + ",");
                            // The date is rewritten as yyyyMMdd, the same form ImportBratavexLog
                            // parses with TryParseExact.
                            singleLine.Append(Functions.ConvertDateTime(qso.QsoDate).ToString("yyyyMMdd") + ",");
                            // Keeps the first four characters, hours and minutes, so "143015" is
                            // written as 1430; a TimeOn shorter than four characters throws and
                            // the contact goes to the catch.
                            singleLine.Append(qso.TimeOn.Substring(0, 4) + ",");
                            // The stored value's dot is mapped to the current culture's decimal
                            // separator for parsing, divided by 1000 and printed with a dot again,
                            // so "14062" becomes 14.062 under any culture; empty or "0" counts as
                            // no frequency.
                            if (!string.IsNullOrEmpty(qso.Freq) && qso.Freq != "0")
                            {
                                singleLine.Append((decimal.Parse(qso.Freq.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / 1000).ToString().Replace(',', '.') + ",");
                            }
                            else
                            {
                                decimal freq = 0;
                                // Without a frequency the lower edge of the contact's band from
                                // the band plan is used, scaled the same way; zero leaves the
                                // field empty but keeps its comma, so later fields stay in place.
                                freq = Storage.Storage.TheBandPlan.GetBandLowerFreq(qso.Band);
                                if (freq > 0)
                                {
                                    singleLine.Append((freq / 1000).ToString().Replace(',', '.') + ",");
                                }
                                else
                                {
                                    singleLine.Append(",");
                                }
                            }
                            singleLine.Append(qso.Mode + ",");
                            singleLine.Append(qso.Call + ",");
                            // Both branches end with a comma, so a missing reference still yields
                            // an empty field in its position.
                            if (!string.IsNullOrEmpty(qso.BratavexRef))
                            {
                                singleLine.Append(qso.BratavexRef + ",");
                            }
                            else
                            {
                                singleLine.Append(",");
                            }
                            // The comment field gets no trailing comma and appears only when
                            // comment or notes has text.
                            if (!string.IsNullOrEmpty(qso.Comment) || !string.IsNullOrEmpty(qso.Notes))
                            {
                                // Comment and notes are joined into one quoted field; a null in
                                // either one is treated as empty.
                                singleLine.Append("\"" + (qso.Comment + " " + qso.Notes).Trim() + "\"");
                            }

                            // TrimEnd drops every trailing comma, so empty fields at the end
                            // disappear: a contact with no worked reference and no comment ends
                            // right after its call.
                            stFile.WriteLine(singleLine.ToString().TrimEnd(','));
                            try { WorkedEvent?.Invoke(line, string.Empty); }
                            catch { }

                        }
                        catch (Exception ex)
                        {
                            // Same per-contact failure handling as ExportCsv: logged, reported
                            // with the message, no line written.
                            LogWriter.Write("CsvManagement. Error exportando el registro: " + qso.LogInformation(), ex);
                            try { WorkedEvent?.Invoke(line, ex.Message); }
                            catch { }
                        }
                        finally
                        {
                            // Discards any partial line from a failed contact before the next one
                            // starts.
                            singleLine = new StringBuilder();
                        }

                        // Periodic flush every 100 contacts, failed ones counted.
                        if (line % 100 == 0)
                        {
                            stFile.Flush();
                        }
                    }

                    // Everything is flushed and closed before listeners hear that the export
                    // succeeded.
                    stFile.Flush();
                    stFile.Close();

                    try { OperationCompletedEvent?.Invoke(true, null); }
                    catch { }
                    LogWriter.Write("CsvManagement. Finalizando exportación", LogWriter.Log4OmLogLevel.Trace);
                }
            }
            catch (Exception ex)
            {
                // Reports the failure with its exception, then logs it; no completion is reported
                // for the empty-log return above.
                try { OperationCompletedEvent?.Invoke(false, ex); }
                catch { }
                LogWriter.Write("CsvManagement. Error creando el archivo CSV para BratavexActivator", ex);
            }
        }

        /// <summary>
        /// Same layout and rules as ExportBratavexActivator, except that the first field is VE when
        /// swl is true and V2 otherwise. ImportBratavexLog accepts only V2 lines, so a file written
        /// with swl set is rejected line by line by that importer.
        /// </summary>
        public void ExportBratavexChaser(Log log, string fileName, bool swl) // swl - Shortwave listener
        {
            LogWriter.Write("CsvManagement. Iniciando exportación de log: " + fileName, LogWriter.Log4OmLogLevel.Trace);
            try
            {
                if (log.Count == 0)
                {
                    LogWriter.Write("CsvManagement. No hay QSO's para exportar", LogWriter.Log4OmLogLevel.Trace);
                    return;
                }

                // Reorders the caller's Log in place, sorted and then reversed, as the activator
                // export does.
                log.Sort();
                log.Reverse();

                StringBuilder singleLine;
                using (StreamWriter stFile = new StreamWriter(fileName))
                {
                    int line = 0;

                    singleLine = new StringBuilder();

                    foreach (QSO qso in log)
                    {
                        line++;
                        try
                        {
                            if (swl)
                            {
                                singleLine.Append("VE,");
                            }
                            else
                            {
                                singleLine.Append("V2,");
                            }
                            singleLine.Append(qso.StationCallsign + ",");
                            singleLine.Append(qso.MyBratavexRef + ",");
                            singleLine.Append(Functions.ConvertDateTime(qso.QsoDate).ToString("yyyyMMdd") + ",");
                            // Hours and minutes only; a TimeOn shorter than four characters throws
                            // and skips the contact.
                            singleLine.Append(qso.TimeOn.Substring(0, 4) + ",");
                            // Same conversion as the activator export: "14062" is written as
                            // 14.062, with a dot whatever the culture.
                            if (!string.IsNullOrEmpty(qso.Freq) && qso.Freq != "0")
                            {
                                singleLine.Append((decimal.Parse(qso.Freq.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / 1000).ToString().Replace(',', '.') + ",");
                            }
                            else
                            {
                                decimal freq = 0;
                                freq = Storage.Storage.TheBandPlan.GetBandLowerFreq(qso.Band);
                                if (freq > 0)
                                {
                                    singleLine.Append((freq / 1000).ToString().Replace(',', '.') + ",");
                                }
                                else
                                {
                                    singleLine.Append(",");
                                }
                            }
                            singleLine.Append(qso.Mode + ",");
                            singleLine.Append(qso.Call + ",");
                            if (!string.IsNullOrEmpty(qso.BratavexRef))
                            {
                                singleLine.Append(qso.BratavexRef + ",");
                            }
                            else
                            {
                                singleLine.Append(",");
                            }
                            if (!string.IsNullOrEmpty(qso.Comment) || !string.IsNullOrEmpty(qso.Notes))
                            {
                                singleLine.Append("\"" + (qso.Comment + " " + qso.Notes).Trim() + "\"");
                            }

                            // Trailing empty fields are trimmed away, so a line may end at the
                            // call or the reference.
                            stFile.WriteLine(singleLine.ToString().TrimEnd(','));
                            try { WorkedEvent?.Invoke(line, string.Empty); }
                            catch { }
                        }
                        catch (Exception ex)
                        {
                            // The failed contact is logged and reported; no line is written for
                            // it.
                            LogWriter.Write("CsvManagement. Error exportando el registro: " + qso.LogInformation(), ex);
                            try { WorkedEvent?.Invoke(line, ex.Message); }
                            catch { }
                        }
                        finally
                        {
                            singleLine = new StringBuilder();
                        }

                        if (line % 100 == 0)
                        {
                            stFile.Flush();
                        }
                    }

                    // The file is complete on disk before the success event is raised.
                    stFile.Flush();
                    stFile.Close();

                    try { OperationCompletedEvent?.Invoke(true, null); }
                    catch { }
                    LogWriter.Write("CsvManagement. Finalizando exportación", LogWriter.Log4OmLogLevel.Trace);
                }
            }
            catch (Exception ex)
            {
                // Reports the failure with its exception before logging it.
                try { OperationCompletedEvent?.Invoke(false, ex); }
                catch { }
                LogWriter.Write("CsvManagement. Error creando el archivo CSV para BratavexChaser", ex);
            }
        }

        /// <summary>
        /// Each line runs in its own try, so a bad line is logged and the rest continue; only a
        /// failure such as loading the file reaches the outer catch, which logs it and raises no
        /// event.
        /// </summary>
        public void ImportBratavexLog(string fileName)
        {
            try
            {
                QueryParameter param;

                LogWriter.Write("CsvManagement. Iniciando la carga del archivo: " + fileName, LogWriter.Log4OmLogLevel.Trace);

                FileManagement fileManagement = new FileManagement();
                // All lines are loaded before any is handled, so the total can be reported first.
                List<string> records = fileManagement.LoadTextFile(fileName);

                RecordCountEvent?.Invoke(records.Count);
                WorkedEvent?.Invoke(0, "CsvManagement. Iniciando la carga del archivo: " + fileName);

                // loop counts lines reported through WorkedEvent; lines dropped for a missing call
                // or lost to an exception are not counted, so the final value can be lower than
                // the count sent at the start.
                int loop = 0;
                // Queue for contacts built from unmatched lines, saved and emptied at the end of
                // each line.
                Log notFoundQso = new Log();

                foreach (string line in records)
                {
                    try
                    {
                        // Eliminar las comas de las restantes cadenas entre comillas, para que no falle el Split por ','
                        Dictionary<int, int> coma = new Dictionary<int, int>();
                        // coma maps the position of each opening quote to its closing quote, both
                        // taken from the unchanged line.
                        int start = 0;
                        int end = 0;
                        int index = 0;
                        // Each search starts just past the last closing quote, so quotes pair in
                        // order, first with second and third with fourth. The test is IndexOf > 0,
                        // so a quote in the very first position is not taken as an opening one.
                        do
                        {
                            if ((line.IndexOf('"', index) > 0))
                            {
                                start = line.IndexOf('"', index);
                                index = start;
                                // If no closing quote exists, end is -1, no pair is recorded and
                                // index moves to the end of the line, which ends the loop.
                                end = line.IndexOf('"', index + 1);
                                if (end > start)
                                {
                                    coma.Add(start, end);
                                }
                                index = end >= 0 ? end + 1 : line.Length;
                            }
                        }
                        while (line.IndexOf('"', index) > 0);

                        string cleanedLine = line;
                        // Commas between the quotes are removed, not replaced, so "A, B" becomes
                        // "A B". Each removal shortens the line by one, which is why locEnd steps
                        // back once per pass to keep the checked range on the same text.
                        foreach (KeyValuePair<int, int> kvp in coma)
                        {
                            int locStart = kvp.Key;
                            for (int locEnd = kvp.Value; cleanedLine.Substring(locStart, locEnd - locStart).Contains(","); locEnd--)
                            {
                                cleanedLine = cleanedLine.Remove(cleanedLine.IndexOf(",", locStart), 1);
                            }
                        }

                        // The quoted text is now a single field and still carries its quote
                        // characters.
                        string[] record = cleanedLine.Split(',');

                        // The first field must be V2 in any letter case; any other line, including
                        // VE lines and a header row, is reported with its text, counted in loop
                        // and skipped.
                        if (record[0].ToUpper() != "V2")
                        {
                            WorkedEvent?.Invoke(++loop, "NO ES EL ARCHIVO PARA EL IMPORTADOR: " + line);
                            continue;
                        }

                        LogWriter.Write(line, LogWriter.Log4OmLogLevel.Debug);
                        // All values start empty, so a short line leaves the later ones blank
                        // rather than holding text from an earlier line.
                        String stationCallsign = string.Empty;
                        String myBratavexRef = string.Empty;
                        String qsoDate = string.Empty;
                        String timeOn = string.Empty;
                        String band = string.Empty;
                        String mode = string.Empty;
                        String call = string.Empty;
                        String bratavexMode = string.Empty;
                        String bratavexRef = string.Empty;
                        String notes = string.Empty;

                        // Fields 1 to 7 are read only when the line has at least eight fields; a
                        // shorter V2 line leaves them all empty and still goes on to the lookup
                        // below with those empty values.
                        if (record.Length >= 8)
                        {
                            stationCallsign = record[1].Trim().ToUpper();
                            myBratavexRef = record[2].Trim().ToUpper();
                            DateTime parsedDate = DateTime.MinValue;
                            // A date that is not exactly yyyyMMdd leaves qsoDate empty.
                            if (DateTime.TryParseExact(record[3].Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                            {
                                qsoDate = parsedDate.ToString(Constants.DateFormat);
                            }
                            parsedDate = DateTime.MinValue;
                            // "1405" becomes "140500", with seconds set to zero; any other shape
                            // leaves timeOn empty.
                            if (DateTime.TryParseExact(record[4].Trim(), "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                            {
                                timeOn = parsedDate.ToString("HHmm") + "00";
                            }
                            // A band name is taken as is when the band list knows it; the match is
                            // checked on the trimmed text but the untrimmed text is stored.
                            if (Storage.Storage.TheBandList.Contains(record[5].ToString().Trim()))
                            {
                                band = record[5].ToString();
                            }
                            else
                            {
                                decimal frequency = 0;
                                // The frequency is read in MHz with a dot whatever the culture and
                                // scaled to kHz, as the band plan holds it, so "14.062" becomes
                                // 14062.
                                if (decimal.TryParse(record[5].ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out frequency))
                                {
                                    frequency = frequency * 1000;
                                    band = Storage.Storage.TheBandPlan.GetBand(frequency);
                                    if (String.IsNullOrEmpty(band))
                                    {
                                        // When the exact frequency falls outside every band, it is
                                        // stepped upward by 50 Hz at a time, up to 19 steps (950 Hz
                                        // above the start), until a band is found; band stays
                                        // empty if none matches.
                                        for (int i = 1; i < 20; i++)
                                        {
                                            band = Storage.Storage.TheBandPlan.GetBand(frequency + (i * 0.05m));
                                            if (!String.IsNullOrEmpty(band))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            bratavexMode = record[6].ToString().ToUpper();
                            // Only modes known to the mode list are used to filter; the raw value
                            // is kept in bratavexMode so that "DG" can still select any digital mode.
                            if (Storage.Storage.TheModeList.Contains(record[6].ToString().ToUpper()))
                            {
                                mode = record[6].ToString().ToUpper();
                            }
                            // The call is required: an empty field is logged as a warning and the
                            // line is dropped without a progress report, so loop does not count
                            // it.
                            if (!String.IsNullOrEmpty(record[7].ToString().ToUpper()))
                            {
                                call = record[7].ToString().ToUpper();
                            }
                            else
                            {
                                LogWriter.Write("CsvManagement. El registro no contiene indicativo, se descarta: ", LogWriter.Log4OmLogLevel.Warn);
                                continue;
                            }
                        }
                        // Reference and notes are the optional ninth and tenth fields; because the
                        // quoted comment keeps its quote characters, notes includes them.
                        if (record.Length >= 9)
                        {
                            bratavexRef = record[8].ToString().ToUpper().Trim();
                        }
                        if (record.Length >= 10)
                        {
                            notes = record[9].ToString().ToUpper().Trim();
                        }

                        // Station and call are always matched exactly and the time window is
                        // always added; band and mode filters are added only when those values are
                        // known.
                        QueryParameters queryParameters = new QueryParameters();

                        param = new QueryParameter();
                        param.TableColumn = ConstantsDb.StationCallsign;
                        param.ParamName = "StationCallsign";
                        param.ParamOperator = "=";
                        param.ParamValue = stationCallsign;
                        queryParameters.Add(param);

                        param = new QueryParameter();
                        param.TableColumn = ConstantsDb.Call;
                        param.ParamName = "Call";
                        param.ParamOperator = "=";
                        param.ParamValue = call;
                        queryParameters.Add(param);

                        // En BratavexActivator se generan las horas de los registros sin decimales y sin considerar segundos
                        // Así pues, tiramos el timestamp 30 minutos para atrás y 30 minutos adelante
                        param = new QueryParameter();
                        // Both bounds are strict: for timeOn 140500 the window runs from 13:35:00
                        // to 14:35:00 with both ends excluded, compared as text against the
                        // concatenated date and time columns.
                        param.Query = "" + DatabaseManagement.CurrentDatabase.ConcatenateFields(ConstantsDb.QsoDate, ConstantsDb.TimeOn) + " > '" + (Functions.ConvertDateTime(qsoDate + timeOn)).AddMinutes(-30).ToString(Constants.DateTimeFormat) + "'";
                        queryParameters.Add(param);
                        param = new QueryParameter();
                        param.Query = "" + DatabaseManagement.CurrentDatabase.ConcatenateFields(ConstantsDb.QsoDate, ConstantsDb.TimeOn) + " < '" + (Functions.ConvertDateTime(qsoDate + timeOn)).AddMinutes(30).ToString(Constants.DateTimeFormat) + "'";
                        queryParameters.Add(param);

                        // The band is compared in lower case.
                        if (!string.IsNullOrEmpty(band))
                        {
                            param = new QueryParameter();
                            param.TableColumn = ConstantsDb.Band;
                            param.ParamName = "Band";
                            param.ParamOperator = "=";
                            param.ParamValue = band.ToLower();
                            queryParameters.Add(param);
                        }
                        if (!string.IsNullOrEmpty(mode))
                        {
                            param = new QueryParameter();
                            param.TableColumn = ConstantsDb.Mode;
                            param.ParamName = "Mode";
                            param.ParamOperator = "=";
                            param.ParamValue = mode;
                            queryParameters.Add(param);
                        }
                        else if (bratavexMode == "DG")
                        {
                            // DG en BratavexActivator implica cualquier mode digital
                            queryParameters.AddDigitalSearch(Storage.Storage.TheModeList);
                        }

                        // The number of contacts returned decides the case: one is updated, none
                        // creates a contact, more are only reported.
                        Log log = DatabaseManagement.CurrentDatabase.GetLog(queryParameters);

                        // Only non-empty imported values overwrite the contact, and each change
                        // marks it Dirty; when nothing changed, no save happens.
                        if (log.Count == 1)
                        {
                            QSO qso = log[0];
                            if (!string.IsNullOrEmpty(bratavexRef))
                            {
                                qso.BratavexRef = bratavexRef.ToUpper();
                                qso.Dirty = true;
                            }
                            if (!string.IsNullOrEmpty(myBratavexRef))
                            {
                                qso.MyBratavexRef = myBratavexRef.ToUpper();
                                qso.Dirty = true;
                            }
                            if (!string.IsNullOrEmpty(notes))
                            {
                                qso.Notes = notes.Trim();
                                qso.Dirty = true;
                            }
                            // The contact is saved as an update; in debug mode the report names
                            // the call and both references.
                            if (qso.Dirty)
                            {
                                qso.Action = QsoAction.Update;
                                DatabaseManagement.CurrentDatabase.SaveQso(qso);
                                if (Storage.Storage.DebugMode && WorkedEvent != null)
                                {
                                    WorkedEvent.Invoke(++loop, qso.Call + " - Bratavex: " + qso.BratavexRef + " - MyBratavex: " + qso.MyBratavexRef + " - Actualizado");
                                }
                                else
                                {
                                    WorkedEvent.Invoke(++loop, string.Empty);
                                }
                            }
                            else
                            {
                                WorkedEvent.Invoke(++loop, string.Empty);
                            }
                        }
                        else
                        {
                            // New contacts are built only inside this check, so without a
                            // WorkedEvent subscriber an unmatched line adds nothing and several
                            // matches go unreported.
                            if (WorkedEvent != null)
                            {
                                if (log.Count == 0)
                                {
                                    QSO qso = new QSO();
                                    // The id is the current UTC time written as digits down to
                                    // hundredths of a second, 16 digits under yyyyMMddHHmmssff,
                                    // which fits in a long.
                                    qso.QsoId = long.Parse((DateTime.UtcNow).ToString("yyyyMMddHHmmssff"));
                                    qso.StationCallsign = stationCallsign;
                                    qso.MyBratavexRef = myBratavexRef;
                                    qso.QsoDate = qsoDate;
                                    qso.TimeOn = timeOn;
                                    qso.Band = band;
                                    qso.Mode = mode;
                                    qso.Call = call;
                                    qso.BratavexRef = bratavexRef;
                                    qso.Notes = notes;
                                    qso.Dirty = true;

                                    // The country check runs before the contact is queued, so it
                                    // is saved with whatever values that call sets.
                                    SharedFunctionsManagement.CheckQSOCountry(qso);

                                    qso.Action = QsoAction.Insert;
                                    notFoundQso.Add(qso);
                                    if (Storage.Storage.DebugMode && WorkedEvent != null)
                                    {
                                        WorkedEvent.Invoke(++loop, qso.Call + " - Bratavex: " + qso.BratavexRef + " - MyBratavex: " + qso.MyBratavexRef + " - Insertado");
                                    }
                                    else
                                    {
                                        WorkedEvent.Invoke(++loop, string.Empty);
                                    }
                                }
                                else
                                {
                                    // With several matches nothing is changed; the count and the
                                    // original line are reported so the contact can be sorted out
                                    // by hand.
                                    WorkedEvent.Invoke(++loop, "SE HAN ENCONTRADO " + log.Count.ToString() + " QSOS CORRESPONDIENTES AL DE LA LÍNEA: " + line);
                                }
                            }
                        }
                        // Queued contacts are saved after the line and the queue is then
                        // emptied, so each contact is saved once.
                        if (notFoundQso.Count > 0)
                        {
                            DatabaseManagement.CurrentDatabase.SaveLog(notFoundQso);
                            notFoundQso = new Log();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                    }
                }

                // The final report carries loop, the number of lines reported, not the number of
                // lines read.
                WorkedEvent?.Invoke(loop, "CsvManagement. Finalizada la carga del archivo");
            }
            catch (Exception ex)
            {
                // Reached when the file cannot be loaded or an event handler throws outside a
                // line; it only logs, and no completion event is raised.
                LogWriter.Write(ex);
            }
        }
    }
}
