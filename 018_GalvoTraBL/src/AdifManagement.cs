/*
 * Turns QSO records into ADIF text in three ways: streamed to a file, returned as one string for a
 * whole log, or returned for a single QSO. Both whole-log paths write the same banner and header
 * fields ending with <EOH>. They then hand each QSO to AppendQSOADIF2X, or to GenerateAdifRecord
 * when shortADIF is set. A failing record is logged and reported through WorkedEvent without
 * stopping the export, and OperationCompletedEvent reports the overall outcome. Exceptions thrown
 * by event subscribers are swallowed so they cannot abort an export.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage.IF;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace GalvoTra.BL
{
    /// <summary>
    /// Gestion des fichiers ADIF
    /// </summary>
    public partial class AdifManagement
    {
        public EventArgs e;

        #region Event
        /// <summary>
        /// Raised once per QSO by the whole-log overloads, with the running counter and either an
        /// empty string on success or the exception message on failure.
        /// </summary>
        public event RecordWorkedHandler WorkedEvent;
        /// <summary>
        /// Raised once per whole-log export: (true, null) after the record loop ends, or (false,
        /// ex) from the outer catch. The single-QSO overload raises neither event.
        /// </summary>
        public event OperationCompletedHandler OperationCompletedEvent;
        #endregion

        /// <summary>
        /// Ecrit les enregistrements dans un fichier ADIF
        /// </summary>
        /// <param name="log">Log</param>
        /// <param name="fileName">Nom du fichier</param>
        /// <param name="pureAdif">ADIF pur ou avec LogInformation</param>
        /// <param name="adifVersion">Version 2.x ou 3.x</param>
        public void WriteToADIF(Log log, string fileName, bool pureAdif, AdifVersion adifVersion, bool shortADIF = false)
        {
            try
            {
                string Version = string.Empty;

                // Any AdifVersion value other than these two leaves Version empty, and that empty
                // value is still passed as ADIF_VER.
                switch (adifVersion)
                {
                    case AdifVersion.Version2x:
                        {
                            Version = "2.x";
                            break;
                        }

                    case AdifVersion.Version3x:
                        {
                            Version = "3.x";
                            break;
                        }
                }

                // FileMode.Create truncates an existing file. Encoding.UTF8 makes StreamWriter
                // emit a UTF-8 byte order mark at the start of the file.
                using (StreamWriter writer = new StreamWriter(new FileStream(fileName, FileMode.Create), Encoding.UTF8))
                {
                    LogWriter.Write("Ecriture du fichier ADIF : " + fileName, LogWriter.Log4OmLogLevel.Info);

                    // The counter is incremented before each record, so the first QSO reports 2.
                    // After n records the value passed to WorkedEvent is n + 1.
                    int i = 1;

                    // The banner lines come before any tag, which ADIF treats as free header text.
                    // The header fields follow, and <EOH> closes the header.
                    StringBuilder buffer = new StringBuilder("---------------------------------------------");
                    buffer.AppendLine();
                    buffer.AppendLine("ADIF by GalvoTra v" + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    buffer.AppendLine("http://www.hamlog.example");
                    buffer.AppendLine("Created " + DateTime.UtcNow.ToString() + " GMT");
                    buffer.AppendLine("---------------------------------------------");
                    buffer.AppendLine();

                    buffer.Append(AppendADIFString("ADIF_VER", Version, string.Empty));

                    buffer.Append(AppendADIFString("PROGRAMID", "LogOMv3", string.Empty));
                    buffer.Append(AppendADIFString("PROGRAMVERSION", Assembly.GetExecutingAssembly().GetName().Version.ToString(), string.Empty));

                    buffer.AppendLine("<EOH>");

                    writer.WriteLine(buffer.ToString());

                    // A fresh builder holds one record at a time. It is replaced in the finally
                    // block, so nothing from a failed record carries into the next one.
                    buffer = new StringBuilder();
                    foreach (QSO qso in log)
                    {
                        i++;

                        try
                        {
                            if (!shortADIF)
                            {
                                AppendQSOADIF2X(pureAdif, buffer, qso, adifVersion);
                            }
                            else
                            {
                                GenerateAdifRecord(pureAdif, buffer, qso, adifVersion);
                            }

                            // This write only happens if the record builder returned without
                            // throwing, so a failing record contributes nothing to the file.
                            writer.WriteLine(buffer.ToString());

                            try
                            {
                                this.WorkedEvent?.Invoke(i, string.Empty);
                            }
                            catch
                            { }
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write("Export ADIF, erreur sur le contact : " + qso.LogInformation(), ex);

                            try
                            {
                                this.WorkedEvent?.Invoke(i, ex.Message);
                            }
                            catch
                            { }
                        }
                        finally
                        {
                            buffer = new StringBuilder();
                        }

                        // The counter reaches 100 after the 99th record, then 200, and so on, so
                        // data reaches the file in periodic batches rather than only at the end.
                        if (i % 100 == 0)
                        {
                            writer.Flush();
                        }
                    }

                    // The file is flushed and closed before OperationCompletedEvent fires, so its
                    // content is complete on disk when subscribers are told of success.
                    writer.Flush();
                    writer.Close();

                    try
                    {
                        this.OperationCompletedEvent?.Invoke(true, null);
                    }
                    catch
                    { }

                    LogWriter.Write("Fin de l'écriture du fichier ADIF", LogWriter.Log4OmLogLevel.Info);
                }
            }
            catch (Exception ex)
            {
                // This catches failures outside per-record handling, such as opening the file or
                // writing the header. Anything already flushed stays in the truncated file.
                LogWriter.Write("Impossible d'écrire le fichier ADIF", ex);

                try
                {
                    this.OperationCompletedEvent?.Invoke(false, ex);
                }
                catch
                { }
            }
        }


        /// <summary>
        /// Same header and per-record handling as the file overload, but everything builds up in
        /// one StringBuilder and the text is returned. On success the result always holds at least
        /// the header, so an empty return signals failure.
        /// </summary>
        public string WriteToADIF(Log log, bool pureAdif, AdifVersion adifVersion, bool shortADIF = false)
        {
            try
            {
                string Version = string.Empty;

                switch (adifVersion)
                {
                    case AdifVersion.Version2x:
                        {
                            Version = "2.x";
                            break;
                        }

                    case AdifVersion.Version3x:
                        {
                            Version = "3.x";
                            break;
                        }
                }

                LogWriter.Write("Ecriture de l'ADIF", LogWriter.Log4OmLogLevel.Info);

                int i = 1;

                StringBuilder text = new StringBuilder("---------------------------------------------");
                text.AppendLine();
                text.AppendLine("ADIF by GalvoTra v" + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                text.AppendLine("http://www.hamlog.example");
                text.AppendLine("Created " + DateTime.UtcNow.ToString() + " GMT");
                text.AppendLine("---------------------------------------------");
                text.AppendLine();

                text.Append(AppendADIFString("ADIF_VER", Version, string.Empty));

                text.Append(AppendADIFString("PROGRAMID", "LogOMv3", string.Empty));
                text.Append(AppendADIFString("PROGRAMVERSION", Assembly.GetExecutingAssembly().GetName().Version.ToString(), string.Empty));

                text.AppendLine("<EOH>");

                foreach (QSO qso in log)
                {
                    i++;

                    try
                    {
                        if (!shortADIF)
                        {
                            // Records are appended directly into the shared builder with no
                            // per-record reset. Unlike the file overload's WriteLine, no line
                            // break is added between records here.
                            AppendQSOADIF2X(pureAdif, text, qso, adifVersion);
                        }
                        else
                        {
                            GenerateAdifRecord(pureAdif, text, qso, adifVersion);
                        }

                        try
                        {
                            this.WorkedEvent?.Invoke(i, string.Empty);
                        }
                        catch
                        { }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write("Export ADIF, erreur sur le contact : " + qso.LogInformation(), ex);

                        try
                        {
                            // A failed record is only reported. The loop carries on with the next
                            // QSO, and OperationCompletedEvent still reports true at the end.
                            this.WorkedEvent?.Invoke(i, ex.Message);
                        }
                        catch
                        { }
                    }
                }

                try
                {
                    this.OperationCompletedEvent?.Invoke(true, null);
                }
                catch
                { }

                LogWriter.Write("Fin de l'écriture du fichier ADIF", LogWriter.Log4OmLogLevel.Info);

                // The returned text is the banner and header followed by the output of every
                // record whose builder call was made.
                return text.ToString();

            }
            catch (Exception ex)
            {
                LogWriter.Write("Impossible d'écrire le fichier ADIF", ex);

                try
                {
                    this.OperationCompletedEvent?.Invoke(false, ex);
                }
                catch
                { }

                // Returned after OperationCompletedEvent has reported the failure, so callers can
                // test for an empty string instead of catching.
                return string.Empty;
            }
        }


        /// <summary>
        /// Formats one QSO with no banner, no header and no events, returning just the record text.
        /// On any exception the error is logged and an empty string is returned.
        /// </summary>
        public string WriteToADIF(QSO qso, bool pureAdif, AdifVersion adifVersion, bool shortADIF = false)
        {
            try
            {
                LogWriter.Write("Ecriture de QSO", LogWriter.Log4OmLogLevel.Info);

                StringBuilder buffer = new StringBuilder();

                if (!shortADIF)
                {
                    AppendQSOADIF2X(pureAdif, buffer, qso, adifVersion);
                }
                else
                {
                    GenerateAdifRecord(pureAdif, buffer, qso, adifVersion);
                }

                LogWriter.Write("Fin de l'écriture", LogWriter.Log4OmLogLevel.Info);

                return buffer.ToString();
            }
            catch (Exception ex)
            {
                LogWriter.Write("Impossible d'écrire le QSO", ex);

                return string.Empty;
            }
        }
    }
}
