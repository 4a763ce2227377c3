/*
 * Builds PDF files with sharpPDF: a paged table of QSO records for one logbook, and a listing of
 * settings with one page per user configuration. PrintLogbook walks the log and filters each QSO.
 * It fills one table of up to 30 rows, then hands the page and table to the four-argument
 * CreateLogbookTable. That call styles the table, places it, adds page titles and footers, and
 * drops it, and a fresh table from the parameterless overload takes over. PrintConfiguration fills
 * a three-column table through PrintTableRow and hides secret values with MaskSecret. Both
 * printing methods log any exception and rethrow it.
 */
using System;
using System.Text;
using System.Reflection;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using sharpPDF;
using sharpPDF.Enumerators;

namespace GalvoTra.BL
{
    /// <summary>
    /// Print Management
    /// </summary>
    public class PrintManagement
    {
        /// <summary>
        /// PrintManagement
        /// </summary>
        public PrintManagement()
        {
        }

        /// <summary>
        /// PrintLogbook
        /// </summary>
        /// <param name="log">log</param>
        /// <param name="fileName">fileName</param>
        /// <param name="printHeader">printHeader</param>
        /// <param name="externalInformation">externalInformation</param>
        /// <param name="opCall">opCall</param>
        /// <param name="exportFiltered">exportFiltered</param>
        /// <param name="firstPage">firstPage</param>
        /// <param name="firstQSO">firstQso</param>
        public void PrintLogbook(Log log, string fileName, bool printHeader, string externalInformation, string opCall, int exportFiltered, int firstPage, int firstQSO)
        {
            // Every logbook page, including the optional header page, is created as addPage(h, w)
            // with these two values, so all pages share one size.
            int w = 800;
            int h = 600;

            // A failure at any step is logged and rethrown with a bare throw, so the caller gets
            // the original exception and stack trace and no file is written.
            try
            {
                LogWriter.Write(Strings.PrintingLogbook, LogWriter.Log4OmLogLevel.Info);

                pdfDocument ldoc = new pdfDocument(Strings.Logbook, opCall);

                // header
                if (printHeader)
                {
                    // The header page comes before the table pages and is not counted in ti, so
                    // the page numbers printed on table pages start at firstPage whether or not a
                    // header is printed.
                    pdfPage lpageheader = ldoc.addPage(h, w);

                    lpageheader.addText(Storage.Storage.TheResourceStrings.GetString(Strings.Logbook) + " : " + opCall, 150, 500, predefinedFont.csCourier, 20);
                    // The creation time is UTC, formatted by DateTime.ToString in the current
                    // culture.
                    lpageheader.addText(Storage.Storage.TheResourceStrings.GetString(Strings.Created) + " : " + DateTime.UtcNow.ToString(), 150, 470, predefinedFont.csCourier, 10);
                    if (!string.IsNullOrEmpty(externalInformation))
                    {
                        lpageheader.addText(externalInformation, 150, 450, predefinedFont.csCourier, 10);
                    }

                    lpageheader.addText(Strings.Version + Assembly.GetExecutingAssembly().GetName().Version.ToString(), 650, 30, predefinedFont.csCourier, 8);

                    lpageheader = null;
                } // if (printHeader)

                // ci counts rows on the current page and ti counts table pages already placed. k
                // counts the QSOs that passed the filter and drives the running number.
                int ci = 0;
                int ti = 0;
                pdfPage lpage = ldoc.addPage(h, w);
                pdfTable ltable1 = CreateLogbookTable();
                int k = 0;
                foreach (QSO lq in log)
                {
                    // With exportFiltered 2, a QSO is kept when its trimmed station callsign
                    // starts with the trimmed opCall, so "ABC/P" matches opCall "ABC". With 3, the
                    // trimmed values must be equal. Any other value keeps every QSO. Skipped QSOs
                    // advance neither ci nor k, so the numbering has no gaps.
                    switch (exportFiltered)
                    {
                        case 2: // Only over filtered _QSOCallsign
                            if (!lq.StationCallsign.Trim().StartsWith(opCall.Trim())) continue;
                            break;
                        case 3: // Only QSOs made with _QSOCallsign
                            if (lq.StationCallsign.Trim() != opCall.Trim()) continue;
                            break;
                    }
                    ci++;
                    k++;
                    // The check runs before the row is added, so a page holds at most 30 rows. The
                    // 31st kept QSO sets ci back to 1, places the full table, and becomes the
                    // first row of a new page. For example, 61 kept QSOs give pages of 30, 30 and
                    // 1 rows.
                    if (ci > 30) // log records per page
                    {
                        ci = 1;
                        ti++;
                        // On the first flush ti is 1, so the page is numbered firstPage. The
                        // helper returns null, so the new table on the following lines must be
                        // created before createRow is called again.
                        ltable1 = CreateLogbookTable(lpage, ltable1, ti + firstPage - 1, opCall);
                        // free objects
                        lpage = null;
                        lpage = ldoc.addPage(h, w);
                        ltable1 = CreateLogbookTable();
                    }
                    int cf = 0;
                    pdfTableRow l1 = ltable1.createRow();

                    // The number is k + firstQSO - 1, so the first printed QSO gets firstQSO. With
                    // firstQSO 101, the rows read 101, 102, and so on.
                    l1[cf++].columnValue = (k + firstQSO - 1).ToString();
                    // Values are written by position. Their order must match the 14 header columns
                    // defined in the parameterless CreateLogbookTable, so a column added or moved
                    // there needs the same change here.
                    l1[cf++].columnValue = lq.StationCallsign.Trim();
                    l1[cf++].columnValue = Functions.ConvertDate(lq.QsoDate);
                    l1[cf++].columnValue = Functions.ConvertTime(lq.TimeOn);
                    l1[cf++].columnValue = lq.Freq;
                    l1[cf++].columnValue = lq.Mode;
                    // The cast to int drops any fractional part of the power, so 99.9 prints as
                    // "99".
                    l1[cf++].columnValue = ((int)lq.TxPwrDecimal).ToString();
                    l1[cf++].columnValue = lq.Call;
                    l1[cf++].columnValue = lq.RstSent;
                    l1[cf++].columnValue = lq.RstRcvd;
                    l1[cf++].columnValue = lq.Qth;
                    l1[cf++].columnValue = lq.Name;
                    l1[cf++].columnValue = Functions.ConvertTime(lq.TimeOff);
                    l1[cf++].columnValue = lq.Comment;
                    ltable1.addRow(l1);
                } // foreach

                // This final flush always runs. When no QSO passes the filter, the document still
                // gets one table page showing only the header row, numbered firstPage.
                ti++;
                ltable1 = CreateLogbookTable(lpage, ltable1, ti + firstPage - 1, opCall);

                // The file is written only here, after every page has been built, so a failure
                // earlier in the method leaves no output file.
                ldoc.createPDF(fileName);
                ldoc = null;
                LogWriter.Write(Strings.LogbookCreatedInto + fileName, LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write(Strings.ErrorExtendedLogPrinting, ex);
                throw;
            }
        }

        /// <summary>
        /// CreateLogbookTable
        /// </summary>
        /// <param name="lpage">lpage</param>
        /// <param name="ltable1">ltable1</param>
        /// <param name="pageNumber">pageNumber</param>
        /// <param name="logOfCallsign">logOfCallsign</param>
        /// <returns>pdfTable</returns>
        private static pdfTable CreateLogbookTable(pdfPage lpage, pdfTable ltable1, int pageNumber, string logOfCallsign)
        {
            // Styles are set when the table is placed, not when it is created: an 8-point bold
            // header, and 5-point rows that alternate between grey and light grey backgrounds.
            ltable1.tableHeaderStyle = new pdfTableRowStyle(
                predefinedFont.csHelveticaBold, 8, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csWhite));
            ltable1.rowStyle = new pdfTableRowStyle(
                predefinedFont.csHelvetica, 5, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csGrey));
            ltable1.alternateRowStyle = new pdfTableRowStyle(
                predefinedFont.csHelvetica, 5, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csLightGrey));

            // The table's position is fixed at 25,560. The title sits at the top right, and the
            // page number, version and callsign sit along the bottom edge.
            lpage.addTable(ltable1, 25, 560);
            lpage.addText(Storage.Storage.TheResourceStrings.GetString(Strings.Logbook) + " : " +
                logOfCallsign, 550, 570, predefinedFont.csCourier, 14);
            lpage.addText(Storage.Storage.TheResourceStrings.GetString(Strings.Page) + " : " + pageNumber.ToString(), 50, 30, predefinedFont.csCourier, 10);

            lpage.addText(Strings.Version + Assembly.GetExecutingAssembly().GetName().Version.ToString(), 650, 30, predefinedFont.csCourier, 8);
            lpage.addText(Strings.Callsign + " : " + logOfCallsign, 650, 40, predefinedFont.csCourier, 8);

            // The method returns null on purpose, so callers that assign the result drop their
            // reference to the table just placed. Rows must never be added to the returned value.
            ltable1 = null;

            return ltable1;
        } // CreateLogbookTable()

        /// <summary>
        /// CreateLogbookTable
        /// </summary>
        /// <returns>pdfTable</returns>
        private static pdfTable CreateLogbookTable()
        {

            // Creates an empty table with the 14 logbook columns. Their widths add up to 735, and
            // the table is later placed at x 25.
            pdfTable ltable = new pdfTable();

            ltable.borderSize = 1;
            ltable.borderColor = new pdfColor(predefinedColor.csDarkGrey);

            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.NumberShort, predefinedAlignment.csCenter, 30));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Station, predefinedAlignment.csCenter, 55));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Date, predefinedAlignment.csCenter, 45));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.TimeOn, predefinedAlignment.csCenter, 45));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Frequency, predefinedAlignment.csCenter, 40));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Mode, predefinedAlignment.csCenter, 40));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Power, predefinedAlignment.csCenter, 20));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Callsign, predefinedAlignment.csCenter, 55));
            // Only the two RST columns are right-aligned; all other columns are centered.
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.SRST, predefinedAlignment.csRight, 30));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.RRST, predefinedAlignment.csRight, 30));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Location, predefinedAlignment.csCenter, 130));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Name, predefinedAlignment.csCenter, 100));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.TimeOff, predefinedAlignment.csCenter, 45));
            ltable.tableHeader.addColumn(new pdfTableColumn(Strings.Comment, predefinedAlignment.csCenter, 70));

            return ltable;
        }

        /// <summary>
        /// PrintConfiguration
        /// </summary>
        /// <param name="fileName">fileName</param>
        public void PrintConfiguration(string fileName)
        {
            // Uses the configuration collection held by Storage.Storage.TheProgramConfig.
            PrintConfiguration(fileName, Storage.Storage.TheProgramConfig.Configs);
        }

        /// <summary>
        /// PrintConfiguration
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="userConfigurations">userConfigurations</param>
        public void PrintConfiguration(string fileName, UserConfigurations userConfigurations)
        {
            LogWriter.Write(Strings.PrintingConfiguration, LogWriter.Log4OmLogLevel.Info);

            try
            {
                // Passed as addPage(width, height), giving pages of 842 by 595 in the
                // configuration listing.
                const int height = 595;
                const int width = 842;

                pdfDocument ldoc = new pdfDocument(Strings.Configuration, Strings.AutomaticPrint);

                // Pages are created in enumeration order, one per configuration. Each page carries
                // its own title, creation time, and a footer with the version and that
                // configuration's description.
                foreach (UserConfiguration uc in userConfigurations)
                {
                    pdfPage lpage = ldoc.addPage(width, height);
                    lpage.addText(Strings.Configuration, 50, 750, predefinedFont.csCourier, 20);
                    lpage.addText(Storage.Storage.TheResourceStrings.GetString(Strings.Created) + " : " + DateTime.UtcNow.ToString(), 50, 730, predefinedFont.csCourier, 10);

                    lpage.addText(Strings.Version + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " : " + uc.UserConfigDescription, 50, 30, predefinedFont.csCourier, 8);

                    // create table
                    pdfTable ltable1 = new pdfTable();
                    // table style
                    ltable1.borderSize = 1;
                    ltable1.borderColor = new pdfColor(predefinedColor.csDarkGrey);
                    //define header
                    ltable1.tableHeader.addColumn(new pdfTableColumn(Strings.Type, predefinedAlignment.csLeft, 80));
                    ltable1.tableHeader.addColumn(new pdfTableColumn(Strings.Subtitle, predefinedAlignment.csLeft, 120));
                    ltable1.tableHeader.addColumn(new pdfTableColumn(Strings.Value, predefinedAlignment.csLeft, 360));
                    // table row styles
                    ltable1.tableHeaderStyle = new pdfTableRowStyle(
                        predefinedFont.csHelveticaBold, 6, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csWhite));
                    ltable1.rowStyle = new pdfTableRowStyle(
                        predefinedFont.csHelvetica, 7, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csGrey));
                    ltable1.alternateRowStyle = new pdfTableRowStyle(
                        predefinedFont.csHelvetica, 7, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csLightGrey));
                    //add regular rows

                    PrintTableRow(ltable1, Strings.Callsign, Strings.Self, uc.Station_callsign);

                    // Rows are grouped. Only the first row of a group gets a label in the first
                    // column, and the following rows pass string.Empty so the label appears once
                    // per group.
                    PrintTableRow(ltable1, string.Empty, Strings.Operator, uc.TheOperator);

                    PrintTableRow(ltable1, Strings.QRZCOmUploadDownload, Strings.QRZCOmUser, uc.QrzComUser);
                    // Secret values go through MaskSecret, so the PDF only shows whether a
                    // password is set.
                    PrintTableRow(ltable1, string.Empty, Strings.QRZCOmPassword, MaskSecret(uc.QrzComPassword));

                    PrintTableRow(ltable1, string.Empty, Strings.HamQthUser, uc.HamQthUser);
                    PrintTableRow(ltable1, string.Empty, Strings.HamQthPassword, MaskSecret(uc.HamQthPassword));

                    PrintTableRow(ltable1, Strings.IARU, Strings.Region, uc.IaruRegion.ToString());

                    // Both backup folders share one cell, joined by MultipleStrings.DotBarSlashed.
                    PrintTableRow(ltable1, string.Empty, Strings.AutomaticBackup, uc.BackupFolder + MultipleStrings.DotBarSlashed + uc.AlternativeBackupFolder);
                    PrintTableRow(ltable1, string.Empty, Strings.BackupRotation, uc.BackupRotation.ToString());

                    PrintTableRow(ltable1, Strings.QSL, Strings.QSLSent, uc.QslSent);
                    PrintTableRow(ltable1, string.Empty, Strings.LOTWQSLSent, uc.LotwQslSent);
                    PrintTableRow(ltable1, string.Empty, Strings.EQSLQSLSent, uc.EqslQslSent);
                    PrintTableRow(ltable1, string.Empty, Strings.EQSLQSLSentVia, uc.QslSentVia);
                    PrintTableRow(ltable1, string.Empty, Strings.ReceivedQSLMsg, uc.QslMsg);
                    PrintTableRow(ltable1, string.Empty, Strings.QSLsReceived, uc.QslRcvd);
                    PrintTableRow(ltable1, string.Empty, Strings.LOTWQslReceived, uc.LotwQslRcvd);
                    PrintTableRow(ltable1, string.Empty, Strings.EQSLQslReceived, uc.EqslQslRcvd);

                    PrintTableRow(ltable1, Strings.EQSLCOm, Strings.EQSLCOMUserid, uc.EqslUserId);
                    PrintTableRow(ltable1, string.Empty, Strings.EQSLCOmPassword, MaskSecret(uc.EqslPassword));
                    PrintTableRow(ltable1, string.Empty, Strings.EQSLCOmHome, uc.EqslHome);

                    PrintTableRow(ltable1, Strings.LOTW, Strings.LOTWUserid, uc.LotwUserId);
                    PrintTableRow(ltable1, string.Empty, Strings.LOTWPassword, MaskSecret(uc.LotwPassword));
                    PrintTableRow(ltable1, string.Empty, Strings.LOTWStationId, uc.LotwStationId);
                    PrintTableRow(ltable1, string.Empty, Strings.LOTWTQSLPassword, MaskSecret(uc.LotwTQSLPassword));
                    PrintTableRow(ltable1, string.Empty, Strings.TQSLPath, uc.LotwExecutablePath);
                    PrintTableRow(ltable1, string.Empty, Strings.TemporaryPath, uc.LotwTemporaryPath);

                    PrintTableRow(ltable1, Strings.HRDeLOG, Strings.HRDLogUser, uc.HrdLogUser);
                    PrintTableRow(ltable1, string.Empty, Strings.HRDLogWCode, MaskSecret(uc.HrdUploadCode));

                    PrintTableRow(ltable1, Strings.ClubLOG, Strings.CLUBLogEmail, uc.ClublogEmail.ToString());
                    // The ClubLog password is converted with ToString and then masked like every
                    // other secret.
                    PrintTableRow(ltable1, string.Empty, Strings.ClubLogPassword, MaskSecret(uc.ClublogPassword.ToString()));
                    PrintTableRow(ltable1, string.Empty, Strings.ClubLogCallsign, uc.ClublogCallsign.ToString());

                    // Here, optional rows with table header
                    if (!string.IsNullOrEmpty(uc.DbConfiguration.User))
                    {
                        // When a database user name is set, the database group lists the address
                        // and port, the database name, the user, and the masked password.
                        PrintTableRow(ltable1, Strings.Database, Strings.Server, uc.DbConfiguration.Address + MultipleStrings.DotSpaced + Strings.Port + MultipleStrings.SpaceQuestionMark + uc.DbConfiguration.Port);
                        PrintTableRow(ltable1, string.Empty, Strings.Database, uc.DbConfiguration.DatabaseName);
                        PrintTableRow(ltable1, string.Empty, Strings.User, uc.DbConfiguration.User);
                        PrintTableRow(ltable1, string.Empty, Strings.Password, MaskSecret(uc.DbConfiguration.Password));
                    }
                    else
                    {
                        // When the user name is null or empty, only the database path is listed.
                        PrintTableRow(ltable1, Strings.Database, Strings.Path, uc.DbConfiguration.Path);
                    }

                    // The table is placed at 20,700 after all of its rows have been added.
                    lpage.addTable(ltable1, 20, 700);

                }

                // The file is written once, after every configuration page exists, and is logged
                // only if that write succeeds.
                ldoc.createPDF(fileName);
                LogWriter.Write(Strings.ConfigurationCreatedInto + fileName, LogWriter.Log4OmLogLevel.Info);

                ldoc = null;

            }
            catch (Exception ex)
            {
                LogWriter.Write(Strings.ConfigurationFileError, ex);
                throw;
            }
        }

        /// <summary>
        /// PrintTableRow
        /// </summary>
        /// <param name="ltable1">ltable1</param>
        /// <param name="o">o</param>
        /// <param name="p">p</param>
        /// <param name="v">v</param>
        private static void PrintTableRow(pdfTable ltable1, string o, string p, string v)
        {
            // Exactly three cells are filled, so the table needs at least three columns, as the
            // configuration table defines.
            pdfTableRow lRow = ltable1.createRow();
            lRow[0].columnValue = o;
            lRow[1].columnValue = p;
            lRow[2].columnValue = v;
            ltable1.addRow(lRow);
        }

        /// <summary>
        /// MaskSecret
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>masked value</returns>
        private static string MaskSecret(string value)
        {
            // Returns an empty string for null or empty input and a fixed eight asterisks
            // otherwise, so neither the content nor the length shows. Both "abc" and a
            // 40-character value print as "********".
            return string.IsNullOrEmpty(value) ? string.Empty : "********";
        }
    }
}
