/*
 * Builds a PDF of QSL labels from a set of operators and their QSOs, placed on a sheet grid read
 * from a stored label format, then saves the file and opens it; a second entry point fills every
 * cell with fixed sample text to check alignment. PrintLabels walks the grid row by row and column
 * by column. Each time it needs a new card it calls GetQslFromLabelSet, which picks the next
 * operator with printable QSOs from the shared working set and marks those QSOs printed. The two
 * methods share the working set and the done flag through instance fields, so PrintLabels assigns
 * both before the first fetch. When addresses are wanted, a card and its address take two
 * consecutive cells, and all sizes are converted from centimetres to whole PDF points before any
 * position is worked out.
 */
using System.Diagnostics;
using sharpPDF;
using sharpPDF.Enumerators;
using System;
using GalvoTra.BE;
using GalvoTra.Common;

namespace GalvoTra.BL
{
    /// <summary>
    /// State passed between PrintLabels and GetQslFromLabelSet lives in the fields below, and
    /// PrintLabels resets it at the start of each run.
    /// </summary>
    public class LabelPrintManagement
    {
        /// <summary>
        /// Set true by GetQslFromLabelSet when no operator in the working set still has printable
        /// QSOs; PrintLabels checks it after each fetch to leave the grid loops and the page loop.
        /// </summary>
        bool m_blnDone = false;
        /// <summary>
        /// Source set that the fetch reads from; PrintLabels replaces it with its argument on every
        /// call.
        /// </summary>
        LabelSet m_workingLabelSet = new LabelSet();

        public LabelPrintManagement()
        {
            
        }

        /// <summary>
        /// Lays out cards across as many pages as needed. skip leaves that many leading cells
        /// blank, qsoPerLabel caps the QSO rows per card, printAddress puts an address label in the
        /// cell after each card routed by bureau or manager, blackWhite drops the red used for the
        /// callsign and manager, and messageType chooses which operator text goes on the last line.
        /// </summary>
        public void PrintLabels(LabelSet workingLabelSet, int baseFontSize, int addressFontSize, bool printAddress, int qsoPerLabel, int skip, bool blackWhite, QslMessage messageType)
        {
            try
            {
                m_workingLabelSet = workingLabelSet;
                // Reset so that a flag left true by an earlier run does not stop this one before
                // the first card.
                m_blnDone = false;

                LabelSet selectedLabelSet;
                int x;
                int y;

                pdfPage thePage;

                int j;

                LabelFormat labelFormat = new LabelFormat();
                try
                {
                    FileManagement fileManagement = new FileManagement();
                    // Only the label name is taken from the set; the geometry comes from the
                    // stored format. If loading fails, the method logs the error and returns
                    // without creating a PDF.
                    labelFormat = fileManagement.LoadLabelFormat(m_workingLabelSet.QslLabelFormat.LabelName);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Messages.LOAD_LABEL_FORMAT_ERROR + m_workingLabelSet.QslLabelFormat.LabelName, ex);
                    return;
                }

                pdfDocument theDocument = new pdfDocument("Copyright © 2011-2015 - Sample Author - N0CALL", "Log4OM");
                
                // Every dimension becomes whole points, truncated: an A4 height of 29.7 cm is 29.7
                // × 72 / 2.54 ≈ 841.9, which becomes 841.
                int pageWidth = CentimeterToPoint(labelFormat.PageWidth);
                int pageHeight = CentimeterToPoint(labelFormat.PageHeight);
                int labelWidth = CentimeterToPoint(labelFormat.labelWidth);
                int labelHeight = CentimeterToPoint(labelFormat.labelHeight);
                int topMargin = CentimeterToPoint(labelFormat.TopMargin);
                int leftMargin = CentimeterToPoint(labelFormat.LeftMargin);
                int correctiveVertical = CentimeterToPoint(labelFormat.CorrectiveVertical);
                int correctiveHorizontal = CentimeterToPoint(labelFormat.CorrectiveHorizontal);
                int printerTopMargin = CentimeterToPoint(labelFormat.PrinterTopMargin);
                
                selectedLabelSet = new LabelSet();

                // Holds the address of the last card fetched. A non-empty value means the next
                // cell becomes that card's address label instead of a new card.
                string address = string.Empty;

                bool requestLabel = false;

                thePage = null;

                // Each pass fills one sheet, and passes repeat until the fetch reports that
                // nothing is left.
                do
                {
                    // Counts the cells used on the current sheet, starting at 1. A page is added
                    // only when the first cell is actually used, whether for a skip, a card or an
                    // address.
                    int inLabel = 0;

                    for (int row = 1; row <= labelFormat.Rows; row++)
                    {
                        for (int col = 1; col <= labelFormat.Columns; col++)
                        {
                            inLabel++;

                            // Column origin is the left margin plus whole label widths. For
                            // example, column 3 with 198-pt labels and a 28-pt margin starts at 28
                            // + 2 × 198 = 424.
                            x = leftMargin + ((col - 1) * labelWidth);

                            // Proportional correction scales with the column position. With 3
                            // columns and a 2-pt correction, column 3 gets +4 and column 1 gets 0,
                            // and inverting swaps them. Without proportional correction, every
                            // column shifts by the same amount.
                            if (labelFormat.HorizontalProportional)
                            {
                                if (labelFormat.HorizontalInverted)
                                {
                                    x += (correctiveHorizontal * (labelFormat.Columns - col));
                                }
                                else
                                {
                                    x += (correctiveHorizontal * (col - 1));
                                }
                            }
                            else
                            {
                                x += correctiveHorizontal;
                            }

                            // y is the top edge of the cell measured up from the page bottom,
                            // since the PDF origin is bottom-left; everything in the cell is drawn
                            // by subtracting from it.
                            y = pageHeight - printerTopMargin - topMargin - ((row - 1) * labelHeight);

                            // Same scheme as the horizontal correction, except that it moves cells
                            // downward.
                            if (labelFormat.VerticalProportional)
                            {
                                if (labelFormat.VerticalInverted)
                                {
                                    y -= (correctiveVertical * (labelFormat.Rows - row));
                                }
                                else
                                {
                                    y -= (correctiveVertical * (row - 1));
                                }
                            }
                            else
                            {
                                y -= correctiveVertical;
                            }

                            // Skipped cells use up grid positions before any fetch, so the first
                            // card lands after them. A page is still added when a sheet's first
                            // cell is skipped, so a sheet that is skipped completely comes out
                            // blank.
                            if (skip > 0)
                            {
                                skip -= 1;
                                if (inLabel == 1)
                                    thePage = theDocument.addPage(pageHeight, pageWidth);
                                continue;
                            }

                            // A new card is fetched when no address is pending, and always when
                            // addresses are off. In that case the fetch still fills address, but
                            // it is never printed.
                            if (string.IsNullOrEmpty(address) || printAddress == false)
                            {
                                GetQslFromLabelSet(out selectedLabelSet, out address, out requestLabel, qsoPerLabel);

                                // Nothing is left. This break leaves the column loop, then the
                                // check after it ends the row loop and the page loop. The page is
                                // added only after this check, so no empty trailing page is
                                // created for lack of cards.
                                if (m_blnDone)
                                {
                                    break;
                                }

                                if (inLabel == 1)
                                    thePage = theDocument.addPage(pageHeight, pageWidth);

                                // Table columns sit at fixed fractions of 95% of the label width.
                                // With a 198-pt label this is 188, so Time is at 188 / 100 × 30 ≈
                                // 56 pt, Band at 84, Mode at 112 and Sent at 150 from the cell's
                                // x.
                                int corrXprint = (int)(labelWidth * 0.95);

                                //Station callsign
                                thePage.addText(selectedLabelSet.TheQSODataList[0].StationCallsign + " QSL Card", x + 10, y - (baseFontSize * 2), predefinedFont.csHelvetica, baseFontSize);
                                //Operator callsign
                                if(blackWhite)
                                    thePage.addText(selectedLabelSet.TheQSLOperators[0].Call, x + (int)(labelWidth / 2.5), y - (baseFontSize * 2), predefinedFont.csHelvetica, (baseFontSize * 2));
                                else
                                    thePage.addText(selectedLabelSet.TheQSLOperators[0].Call, x + (int)(labelWidth / 2.5), y - (baseFontSize * 2), predefinedFont.csHelvetica, (baseFontSize * 2), new pdfColor(predefinedColor.csRed));
                                //Horizontal bolder
                                thePage.drawLine(x + 10, y - (baseFontSize * 3), x + labelWidth - 20, y - (baseFontSize * 3));

                                //QSO Data
                                for (int i = 0; i < selectedLabelSet.TheQSODataList.Count; i++)
                                {
                                    // Lines stack one base font height apart: the title is 2
                                    // heights below y, the rule 3, the headers 4 and QSO i at 5 +
                                    // i, so n QSOs end at 4 + n. Headers are drawn only alongside
                                    // the first QSO.
                                    string date;
                                    string time;
                                    string band;
                                    string mode;
                                    string sent;
                                    string extra;

                                    date = Functions.ConvertDate(selectedLabelSet.TheQSODataList[i].QsoDate);
                                    time = Functions.ConvertTimeShort(selectedLabelSet.TheQSODataList[i].TimeOn);
                                    band = selectedLabelSet.TheQSODataList[i].Band;
                                    mode = selectedLabelSet.TheQSODataList[i].Mode;
                                    sent = selectedLabelSet.TheQSODataList[i].RstSent;
                                    extra = string.Empty;
                                    // An asterisk is added after the time when the received flag
                                    // is exactly "N", without trimming.
                                    if (selectedLabelSet.TheQSODataList[i].QslRcvd == "N")
                                    {
                                        extra = " *";
                                    }

                                    if (i == 0)
                                        thePage.addText("Date", x + 10, y - (baseFontSize * 4) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    thePage.addText(date, x + 10, y - (baseFontSize * 5) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    if (i == 0)
                                        thePage.addText("Time", x + (int)((corrXprint / 100d) * 30d), y - (baseFontSize * 4) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    thePage.addText(time + extra, x + (int)((corrXprint / 100d) * 30d), y - (baseFontSize * 5) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    if (i == 0)
                                        thePage.addText("Band", x + (int)((corrXprint / 100d) * 45d), y - (baseFontSize * 4) - (i * 5), predefinedFont.csHelvetica, baseFontSize);
                                    thePage.addText(band, x + (int)((corrXprint / 100d) * 45d), y - (baseFontSize * 5) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    if (i == 0)
                                        thePage.addText("Mode", x + (int)((corrXprint / 100d) * 60d), y - (baseFontSize * 4) - (i * 5), predefinedFont.csHelvetica, baseFontSize);
                                    thePage.addText(mode, x + (int)((corrXprint / 100d) * 60d), y - (baseFontSize * 5) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                    if (i == 0)
                                        thePage.addText("Sent", x + (int)((corrXprint / 100d) * 80d), y - (baseFontSize * 4) - (i * 5), predefinedFont.csHelvetica, baseFontSize);
                                    thePage.addText(sent, x + (int)((corrXprint / 100d) * 80d), y - (baseFontSize * 5) - (i * baseFontSize), predefinedFont.csHelvetica, baseFontSize);
                                }

                                // Each footer line is drawn only if its baseline fits: line k
                                // needs base × (k + n) + 5 ≤ label height. With base 6, 3 QSOs and
                                // a 113-pt label, the four lines need 53, 59, 65 and 71, so all
                                // fit. With 12 QSOs they need 107, 113, 119 and 125, so only
                                // routing and country are drawn.
                                if ((baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) + 5 <= labelHeight)
                                {
                                    switch (selectedLabelSet.TheQSLOperators[0].Routing)
                                    {
                                        // Direct cards get no routing line.
                                        case QslRoute.Direct:
                                            break;
                                        case QslRoute.Bureau:
                                            thePage.addText("To: BUREAU", x + 10, y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                            // For both bureau and manager routing, the manager
                                            // call is printed 3 points larger at half the label
                                            // width, in red unless blackWhite is set.
                                            if (blackWhite)
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Manager, x + (labelWidth / 2), y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize + 3);
                                            else
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Manager, x + (labelWidth / 2), y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize + 3, new pdfColor(predefinedColor.csRed));
                                            break;
                                        case QslRoute.Manager:
                                            thePage.addText("To: MANAGER", x + 10, y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                            if (blackWhite)
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Manager, x + (labelWidth / 2), y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize + 3);
                                            else
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Manager, x + (labelWidth / 2), y - (baseFontSize * (5 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize + 3, new pdfColor(predefinedColor.csRed));
                                            break;
                                    }
                                }

                                // The country line sits one font height below the routing line.
                                if ((baseFontSize * (6 + selectedLabelSet.TheQSODataList.Count)) + 5 <= labelHeight)
                                {
                                    if (selectedLabelSet.TheQSLOperators[0].Routing == QslRoute.Bureau)
                                    {
                                        // Bureau cards show the shipping country when it is set.
                                        // Otherwise they show the country found for the manager
                                        // call as of today's UTC date.
                                        if (!string.IsNullOrEmpty(selectedLabelSet.TheQSLOperators[0].ShippingCountry))
                                        {
                                            thePage.addText("  " + selectedLabelSet.TheQSLOperators[0].ShippingCountry, x + 10, y - (baseFontSize * (6 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                        }
                                        else
                                        {
                                            // get shipping country from the manager callsign
                                            thePage.addText("  " + Storage.Storage.TheCountries.SearchCallsign(selectedLabelSet.TheQSLOperators[0].Manager, DateTime.UtcNow.ToString("yyyyMMdd")).CountryName, x + 10, y - (baseFontSize * (6 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                        }
                                    }
                                    else
                                    {
                                        // Any routing other than bureau shows the operator's own
                                        // country.
                                        thePage.addText("  " + selectedLabelSet.TheQSLOperators[0].Country, x + 10, y - (baseFontSize * (6 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);

                                    }
                                }

                                if ((baseFontSize * (7 + selectedLabelSet.TheQSODataList.Count)) + 5 <= labelHeight)
                                {
                                    // The return request line is always printed; the trailing
                                    // asterisk marks that the fetch found a QSO matching the
                                    // configured request status.
                                    if (selectedLabelSet.TheQSLOperators[0].RequestQSL)
                                    {
                                        thePage.addText("(Please return a QSL card) *", x + 10, y - (baseFontSize * (7 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                    }
                                    else
                                    {
                                        thePage.addText("(Please return a QSL card)", x + 10, y - (baseFontSize * (7 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                    }
                                }

                                if ((baseFontSize * (8 + selectedLabelSet.TheQSODataList.Count)) + 5 <= labelHeight)
                                {
                                    // Only the text chosen by messageType is printed, and nothing
                                    // if that text is empty.
                                    switch (messageType)
                                    {
                                        case QslMessage.UseQslMsg:
                                            if (!string.IsNullOrEmpty(selectedLabelSet.TheQSLOperators[0].Qslmsg))
                                            {
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Qslmsg, x + 10, y - (baseFontSize * (8 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                            }
                                            break;
                                        case QslMessage.UseComment:
                                            if (!string.IsNullOrEmpty(selectedLabelSet.TheQSLOperators[0].Comment))
                                            {
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Comment, x + 10, y - (baseFontSize * (8 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                            }
                                            break;
                                        case QslMessage.UseNotes:
                                            if (!string.IsNullOrEmpty(selectedLabelSet.TheQSLOperators[0].Note))
                                            {
                                                thePage.addText(selectedLabelSet.TheQSLOperators[0].Note, x + 10, y - (baseFontSize * (8 + selectedLabelSet.TheQSODataList.Count)) - 5, predefinedFont.csHelvetica, baseFontSize);
                                            }
                                            break;
                                    }
                                }

                                // Moves to the next cell. If the fetch left an address, that cell
                                // becomes its address label.
                                continue;
                            }

                            // An address cell can also be the first cell of a sheet, so it may
                            // need to open the page itself.
                            if (inLabel == 1)
                                thePage = theDocument.addPage(pageHeight, pageWidth);

                            // Lines are split on CRLF with empty entries dropped, which removes
                            // the blank line left when the fetch strips the name out of the
                            // address: "NAME\r\n" + "\r\nStreet" yields two lines.
                            string[] split = address.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                            for (j = 0; j < split.Length; j++)
                            {
                                // The first line sits three address-font heights below the cell
                                // top, and each further line one height lower.
                                thePage.addText(split[j], x + 10, y - (addressFontSize * 3) - (addressFontSize * j), predefinedFont.csHelvetica, addressFontSize);
                            }

                            // Clearing the address makes the next cell fetch a new card.
                            address = string.Empty;
                        }
                        if (m_blnDone)
                        {
                            break;
                        }
                    }
                    // The next sheet gets a new page from its first used cell.
                    thePage = null;
                }
                while (m_blnDone == false);

                try
                {
                    // The output is written to a fixed file name in the label folder.
                    theDocument.createPDF(Constants.Log4OMLabelFolder + "qsllabel.pdf");
                    theDocument = null;
                    LogWriter.Write(Messages.LABEL_PDF_SAVED + Constants.Log4OMLabelFolder + "qsllabel.pdf", LogWriter.Log4OmLogLevel.Info);

                    try
                    {
                        // The file is opened through the system's default handler. A failure here
                        // is logged on its own, so it is not reported as a PDF creation error.
                        Process.Start(Constants.Log4OMLabelFolder + "qsllabel.pdf");
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(Messages.ERROR_OPENING_PDF + Constants.Log4OMLabelFolder + "qsllabel.pdf", ex);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(Messages.CREATE_PDF_ERROR, ex);
                }
            }
            catch (Exception ex)
            {
                // Any failure during layout is logged, and no PDF is written.
                LogWriter.Write(Messages.GENERIC_ERROR, ex);
            }
        }

        /// <summary>
        /// Selects the next card: the first operator, in set order, whose routing is not NoSend and
        /// who has printable QSOs. It takes at most wrkQsoPerLabel of those QSOs, marks each one
        /// Printed and builds the address for bureau or manager routing. If no operator qualifies
        /// it sets the done flag, which is the only way the loop in PrintLabels ends. requestLabel
        /// always comes back true.
        /// </summary>
        private void GetQslFromLabelSet(out LabelSet selectedLabelSet, out string address, out bool requestLabel, int wrkQsoPerLabel)
        {
            // Outputs are created fresh on each call, so a call that finds nothing returns an
            // empty set and an empty address.
            selectedLabelSet = new LabelSet();
            address = string.Empty;
            requestLabel = true;
            try
            {
                foreach (QSLOperator qslOperator in m_workingLabelSet.TheQSLOperators)
                {
                    if (qslOperator.Routing != QslRoute.NoSend)
                    {
                        QSODataList qsoList = m_workingLabelSet.GetPrintableQSLByCallsign(qslOperator.Call);
                        if (qsoList.Count != 0)
                        {
                            // The chosen operator is the only entry in the set, which is why
                            // PrintLabels always reads index 0.
                            selectedLabelSet.TheQSLOperators.Add(qslOperator);
                            switch (qslOperator.Routing)
                            {
                                case QslRoute.Bureau:
                                    // Bureau address is the operator name on its own line,
                                    // followed by the stored address with that name removed. A
                                    // blank name keeps the stored address unchanged. Direct
                                    // routing leaves the address empty, so no address cell follows
                                    // the card.
                                    if (!string.IsNullOrEmpty(qslOperator.OperatorName.Trim()))
                                    {
                                        address = qslOperator.OperatorName + "\r\n" + qslOperator.Address.Replace(qslOperator.OperatorName, string.Empty);
                                    }
                                    else
                                    {
                                        address = qslOperator.Address;
                                    }
                                    break;
                                case QslRoute.Manager:
                                    // Same construction as for the bureau, using the manager name
                                    // and manager address.
                                    if (!string.IsNullOrEmpty(qslOperator.ManagerName.Trim()))
                                    {
                                        address = qslOperator.ManagerName + "\r\n" + qslOperator.ManagerAddress.Replace(qslOperator.ManagerName, string.Empty);
                                    }
                                    else
                                    {
                                        address = qslOperator.ManagerAddress;
                                    }
                                    break;
                            }

                            bool qslRequested = false;

                            // When there are more QSOs than the limit, only the first
                            // wrkQsoPerLabel are taken and the rest stay unmarked. If the
                            // printable list leaves out printed QSOs, 7 QSOs with a limit of 3
                            // come out as cards of 3, 3 and 1.
                            if (qsoList.Count > wrkQsoPerLabel)
                            {
                                for (int i = 0; i < wrkQsoPerLabel; i++)
                                {
                                    // The configured request status decides which received flag
                                    // marks the card: No matches "N", Requested matches "R" and
                                    // Both matches either, all compared after trimming. Because &&
                                    // binds tighter than ||, the qslRequested guard only shortens
                                    // the first test; setting the flag again for later matches has
                                    // no further effect.
                                    if (!qslRequested && Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.No && qsoList[i].QslRcvd.Trim() == "N" ||
                                        (Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.Requested && qsoList[i].QslRcvd.Trim() == "R") ||
                                        (Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.Both && (qsoList[i].QslRcvd.Trim() == "N" || qsoList[i].QslRcvd.Trim() == "R")))
                                    {
                                        selectedLabelSet.TheQSLOperators[0].RequestQSL = true;
                                        qslRequested = true;
                                    }
                                    // Setting Printed is the only change this method makes to the
                                    // source set.
                                    qsoList[i].Printed = true;
                                    selectedLabelSet.TheQSODataList.Add(qsoList[i]);
                                }
                            }
                            else
                            {
                                // Same test and marking, applied to the whole list when it fits
                                // within the limit.
                                foreach (QSOData qso in qsoList)
                                {
                                    if (!qslRequested && Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.No && qso.QslRcvd.Trim() == "N" ||
                                        (Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.Requested && qso.QslRcvd.Trim() == "R") ||
                                        (Storage.Storage.TheUserConfiguration.QslRequestLabelStatus == QslRequestLabelStatusEnum.Both && (qso.QslRcvd.Trim() == "N" || qso.QslRcvd.Trim() == "R")))
                                    {
                                        selectedLabelSet.TheQSLOperators[0].RequestQSL = true;
                                        qslRequested = true;
                                    }
                                    qso.Printed = true;
                                    selectedLabelSet.TheQSODataList.Add(qso);
                                }
                            }
                            // The method returns after the first qualifying operator, so each call
                            // produces at most one card.
                            return;
                        }
                    }
                }
                // Reached only when every operator has been passed over.
                m_blnDone = true;
            }
            catch (Exception ex)
            {
                // On error the done flag is left as it was, and the outputs keep whatever had been
                // set before the failure.
                LogWriter.Write(Messages.LABEL_FILL_ERROR, ex);
            }
        }

        /// <summary>
        /// Draws a single page using the same cell positions as PrintLabels, filling every cell
        /// with fixed sample text at fixed font sizes, then saves it to a fixed file and opens it.
        /// Any failure, including opening the file, is logged under one message.
        /// </summary>
        public void TestPrint(LabelFormat labelFormat, bool BlackWhite)
        {
            try
            {
                int x;
                int y;

                pdfPage thePage;
                int corrXprint;
                pdfDocument theDocument = new pdfDocument("Copyright © 2011-2015 - Sample Author - N0CALL", "Log4OM");
                int k;
                int l;
                int correctiveHorizontal;
                int correctiveVertical;
                int leftMargin;
                int topMargin;
                int pageHeight = CentimeterToPoint(labelFormat.PageHeight);
                int pageWidth = CentimeterToPoint(labelFormat.PageWidth);

                // Only one page is created, however many rows the format has.
                thePage = theDocument.addPage(pageHeight, pageWidth);

                int labelWidth = CentimeterToPoint(labelFormat.labelWidth);
                int labelHeight = CentimeterToPoint(labelFormat.labelHeight);
                topMargin = CentimeterToPoint(labelFormat.TopMargin);
                int BottomMargin = CentimeterToPoint(labelFormat.BottomMargin);
                leftMargin = CentimeterToPoint(labelFormat.LeftMargin);
                int rightMargin = CentimeterToPoint(labelFormat.RightMargin);
                correctiveVertical = CentimeterToPoint(labelFormat.CorrectiveVertical);
                correctiveHorizontal = CentimeterToPoint(labelFormat.CorrectiveHorizontal);
                int printerTopMargin = CentimeterToPoint(labelFormat.PrinterTopMargin);

                // Every cell gets sample content, with no skipping and no data.
                for (k = 1; k <= labelFormat.Rows; k++)
                {
                    for (l = 1; l <= labelFormat.Columns; l++)
                    {
                        x = leftMargin + ((l - 1) * labelWidth);
                        if (labelFormat.HorizontalProportional)
                        {
                            if (labelFormat.HorizontalInverted)
                            {
                                x += (correctiveHorizontal * (labelFormat.Columns - l));
                            }
                            else
                            {
                                x += (correctiveHorizontal * (l - 1));
                            }
                        }
                        else
                        {
                            x += correctiveHorizontal;
                        }

                        // Same vertical position math as PrintLabels, so the sample lands where
                        // real cards would.
                        y = pageHeight - printerTopMargin - topMargin - ((k - 1) * labelHeight);
                        if (labelFormat.VerticalProportional)
                        {
                            if (labelFormat.VerticalInverted)
                            {
                                y -= (correctiveVertical * (labelFormat.Rows - k));
                            }
                            else
                            {
                                y -= (correctiveVertical * (k - 1));
                            }
                        }
                        else
                        {
                            y -= correctiveVertical;
                        }

                        // Here the columns use integer arithmetic on tenths: 188 / 10 = 18, so
                        // Time is at 54, Band at 90, Mode at 126 and Sent at 162 points from the
                        // cell's x.
                        corrXprint = (int)(labelWidth * 0.95);

                        // Text offsets below the top are fixed in points instead of following a
                        // font size.
                        thePage.addText("Your callsign QSL Card", x + 10, y - 10, predefinedFont.csHelvetica, 4);
                        if (BlackWhite)
                            thePage.addText("YOUR CALLSIGN", x + (int)(labelWidth / 2.5), y - 10, predefinedFont.csHelvetica, 9);
                        else
                            thePage.addText("YOUR CALLSIGN", x + (int)(labelWidth / 2.5), y - 10, predefinedFont.csHelvetica, 9, new pdfColor(predefinedColor.csRed));

                        if (BlackWhite)
                            thePage.drawLine(x + 10, y - 15, x + labelWidth - 20, y - 15);
                        else
                            thePage.drawLine(x + 10, y - 15, x + labelWidth - 20, y - 15, new pdfColor(predefinedColor.csSlateBlue));

                        thePage.addText("Date", x + 10, y - 20, predefinedFont.csHelvetica, 4);
                        thePage.addText("1-Jan-01", x + 10, y - 25, predefinedFont.csHelvetica, 4);
                        thePage.addText("Time", x + corrXprint / 10 * 3, y - 20, predefinedFont.csHelvetica, 4);
                        thePage.addText("99:99", x + corrXprint / 10 * 3, y - 25, predefinedFont.csHelvetica, 4);
                        thePage.addText("Band", x + corrXprint / 10 * 5, y - 20, predefinedFont.csHelvetica, 4);
                        thePage.addText("23cm", x + corrXprint / 10 * 5, y - 25, predefinedFont.csHelvetica, 4);
                        thePage.addText("Mode", x + corrXprint / 10 * 7, y - 20, predefinedFont.csHelvetica, 4);
                        thePage.addText("CW", x + corrXprint / 10 * 7, y - 25, predefinedFont.csHelvetica, 4);
                        thePage.addText("Sent", x + corrXprint / 10 * 9, y - 20, predefinedFont.csHelvetica, 4);
                        thePage.addText("599", x + corrXprint / 10 * 9, y - 25, predefinedFont.csHelvetica, 4);

                        // The footer lines sit at fixed offsets of 45, 55 and 65 points and are
                        // not checked against the label height.
                        thePage.addText("To: BUREAU", x + 10, y - 45, predefinedFont.csHelvetica, 5);
                        thePage.addText("  Italy", x + 10, y - 55, predefinedFont.csHelvetica, 5);
                        thePage.addText("(Please return a QSL card)", x + 10, y - 65, predefinedFont.csHelvetica, 5);
                    }
                }

                // The page reference is released once all cells are drawn.
                thePage = null;

                theDocument.createPDF(Constants.Log4OMLabelFolder + "QslLabelTest.pdf");
                theDocument = null;

                Process.Start(Constants.Log4OMLabelFolder + "QslLabelTest.pdf");
            }
            catch (Exception ex)
            {
                LogWriter.Write(Messages.TEST_PRINT_ERROR, ex);
            }
        }

        /// <summary>
        /// Uses 72 points per inch and 25.4 mm per inch. The cast truncates toward zero, so 10 mm
        /// gives 28.35, which becomes 28.
        /// </summary>
        private int MillimeterToPoint(double value)
        {
            return (int)(value * 72d / 25.4d);
        }

        /// <summary>
        /// Decimal arithmetic: 2.54 cm gives exactly 72, while 1 cm gives 28.35, truncated to 28.
        /// </summary>
        private int CentimeterToPoint(decimal value)
        {
            return (int)(value * 72m / 2.54m);
        }

        /// <summary>
        /// Inverse of the millimetre conversion, without rounding: 72 points give 25.4.
        /// </summary>
        private double PointToMillimeterDouble(double value)
        {
            return (value * 25.4d / 72d);
        }

    }
}
