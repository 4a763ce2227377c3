// Stand-in for the sharpPDF library (not served): a plain PDF 1.4 writer with the members that
// GalvoTra.BL's PrintManagement and LabelPrintManagement call. It writes a real file (catalog,
// pages, one content stream per page, cross-reference table) with the standard Type1 fonts
// Helvetica, Helvetica-Bold and Courier, coloured text, lines, and tables drawn as text rows with
// filled backgrounds and borders. Coordinates are PDF points from the bottom left of the page.
// Written from its callers only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using sharpPDF.Enumerators;

namespace sharpPDF
{
    public class pdfColor
    {
        internal readonly double R, G, B;

        public pdfColor(predefinedColor color)
        {
            switch (color)
            {
                case predefinedColor.csWhite: R = G = B = 1; break;
                case predefinedColor.csRed: R = 1; break;
                case predefinedColor.csSlateBlue: R = 106 / 255.0; G = 90 / 255.0; B = 205 / 255.0; break;
                case predefinedColor.csLightGrey: R = G = B = 0.85; break;
                case predefinedColor.csGrey: R = G = B = 0.75; break;
                case predefinedColor.csDarkGrey: R = G = B = 0.5; break;
            }
        }

        /// <summary>The colour as PDF operands, e.g. "1 0 0".</summary>
        internal string Operands => pdfPage.N(R) + " " + pdfPage.N(G) + " " + pdfPage.N(B);
    }

    public class pdfDocument
    {
        private readonly string title;
        private readonly string author;
        private readonly List<pdfPage> pages = new List<pdfPage>();

        public pdfDocument(string title, string author)
        {
            this.title = title;
            this.author = author;
        }

        public pdfPage addPage(int height, int width)
        {
            pdfPage page = new pdfPage(height, width);
            pages.Add(page);
            return page;
        }

        /// <summary>Writes the document to fileName, replacing any file there.</summary>
        public void createPDF(string fileName)
        {
            // Every character is kept below 256 and written as Latin-1, so string offsets are byte
            // offsets.
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
            List<int> offsets = new List<int>();
            Action<string> addObject = body =>
            {
                offsets.Add(pdf.Length);
                pdf.Append(offsets.Count).Append(" 0 obj\n").Append(body).Append("\nendobj\n");
            };

            // 1 catalog, 2 page tree, 3 info, 4-6 fonts, then a page and its content per page.
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages.Count; i++)
            {
                kids.Append(7 + 2 * i).Append(" 0 R ");
            }
            addObject("<< /Type /Catalog /Pages 2 0 R >>");
            addObject("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
            addObject("<< /Title " + pdfPage.Literal(title) + " /Author " + pdfPage.Literal(author) + " /Producer (sharpPDF stand-in) >>");
            foreach (string font in new[] { "Helvetica", "Helvetica-Bold", "Courier" })
            {
                addObject("<< /Type /Font /Subtype /Type1 /BaseFont /" + font + " /Encoding /WinAnsiEncoding >>");
            }
            for (int i = 0; i < pages.Count; i++)
            {
                pdfPage page = pages[i];
                addObject("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + page.Width + " " + page.Height + "]" +
                    " /Resources << /Font << /F1 4 0 R /F2 5 0 R /F3 6 0 R >> >> /Contents " + (8 + 2 * i) + " 0 R >>");
                string content = page.Content.ToString();
                addObject("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(offsets.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(offsets.Count + 1).Append(" /Root 1 0 R /Info 3 0 R >>\nstartxref\n")
                .Append(xref).Append("\n%%EOF\n");

            File.WriteAllBytes(fileName, Encoding.GetEncoding("iso-8859-1").GetBytes(pdf.ToString()));
        }
    }

    public class pdfPage
    {
        internal readonly int Height;
        internal readonly int Width;
        internal readonly StringBuilder Content = new StringBuilder();

        internal pdfPage(int height, int width)
        {
            Height = height;
            Width = width;
        }

        public void addText(string text, int x, int y, predefinedFont font, int fontSize)
        {
            addText(text, x, y, font, fontSize, new pdfColor(predefinedColor.csBlack));
        }

        public void addText(string text, int x, int y, predefinedFont font, int fontSize, pdfColor color)
        {
            Text(text, x, y, font, fontSize, color);
        }

        public void drawLine(int x1, int y1, int x2, int y2)
        {
            drawLine(x1, y1, x2, y2, new pdfColor(predefinedColor.csBlack));
        }

        public void drawLine(int x1, int y1, int x2, int y2, pdfColor color)
        {
            Content.Append(color.Operands).Append(" RG 1 w ").Append(x1).Append(' ').Append(y1).Append(" m ")
                .Append(x2).Append(' ').Append(y2).Append(" l S\n");
        }

        /// <summary>
        /// Draws the table with its top left corner at (x, y): the header row, then the rows in
        /// the order they were added, alternating rowStyle and alternateRowStyle. Each cell is
        /// clipped to its column width.
        /// </summary>
        public void addTable(pdfTable table, int x, int y)
        {
            double top = y;
            DrawRow(table, table.tableHeader.Names, table.tableHeaderStyle, x, ref top);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DrawRow(table, table.Rows[i].Values, i % 2 == 0 ? table.rowStyle : table.alternateRowStyle, x, ref top);
            }
        }

        private void DrawRow(pdfTable table, IList<string> values, pdfTableRowStyle style, int x, ref double top)
        {
            double height = style.FontSize + 4;
            double left = x;
            for (int c = 0; c < table.tableHeader.Columns.Count; c++)
            {
                pdfTableColumn column = table.tableHeader.Columns[c];
                string box = N(left) + " " + N(top - height) + " " + column.Width + " " + N(height) + " re";
                Content.Append(style.BackgroundColor.Operands).Append(" rg ").Append(box).Append(" f\n");
                Content.Append(table.borderColor.Operands).Append(" RG ").Append(table.borderSize).Append(" w ").Append(box).Append(" S\n");

                string text = c < values.Count ? values[c] ?? string.Empty : string.Empty;
                double textWidth = text.Length * style.FontSize * CharWidth(style.Font);
                double textX = left + 2;
                if (column.Alignment == predefinedAlignment.csCenter)
                {
                    textX = left + (column.Width - textWidth) / 2;
                }
                else if (column.Alignment == predefinedAlignment.csRight)
                {
                    textX = left + column.Width - 2 - textWidth;
                }
                Content.Append("q ").Append(box).Append(" W n\n");
                Text(text, textX, top - 2 - style.FontSize * 0.8, style.Font, style.FontSize, style.FontColor);
                Content.Append("Q\n");
                left += column.Width;
            }
            top -= height;
        }

        private void Text(string text, double x, double y, predefinedFont font, int fontSize, pdfColor color)
        {
            Content.Append("BT /F").Append((int)font + 1).Append(' ').Append(fontSize).Append(" Tf ").Append(color.Operands)
                .Append(" rg ").Append(N(x)).Append(' ').Append(N(y)).Append(" Td ").Append(Literal(text)).Append(" Tj ET\n");
        }

        /// <summary>Average glyph width in text space units per point of font size.</summary>
        private static double CharWidth(predefinedFont font)
        {
            return font == predefinedFont.csCourier ? 0.6 : font == predefinedFont.csHelveticaBold ? 0.58 : 0.53;
        }

        internal static string N(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>A PDF string literal; characters outside Latin-1 become '?'.</summary>
        internal static string Literal(string text)
        {
            StringBuilder literal = new StringBuilder("(");
            foreach (char ch in text ?? string.Empty)
            {
                if (ch == '(' || ch == ')' || ch == '\\')
                {
                    literal.Append('\\');
                }
                literal.Append(ch < 32 ? ' ' : ch > 255 ? '?' : ch);
            }
            return literal.Append(')').ToString();
        }
    }

    public class pdfTable
    {
        internal readonly List<pdfTableRow> Rows = new List<pdfTableRow>();

        public int borderSize { get; set; } = 1;
        public pdfColor borderColor { get; set; } = new pdfColor(predefinedColor.csBlack);
        public pdfTableHeader tableHeader { get; } = new pdfTableHeader();
        public pdfTableRowStyle tableHeaderStyle { get; set; } = new pdfTableRowStyle(predefinedFont.csHelveticaBold, 8, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csWhite));
        public pdfTableRowStyle rowStyle { get; set; } = new pdfTableRowStyle(predefinedFont.csHelvetica, 8, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csWhite));
        public pdfTableRowStyle alternateRowStyle { get; set; } = new pdfTableRowStyle(predefinedFont.csHelvetica, 8, new pdfColor(predefinedColor.csBlack), new pdfColor(predefinedColor.csWhite));

        /// <summary>A row with one empty cell per header column; it joins the table by addRow.</summary>
        public pdfTableRow createRow()
        {
            return new pdfTableRow(tableHeader.Columns.Count);
        }

        public void addRow(pdfTableRow row)
        {
            Rows.Add(row);
        }
    }

    public class pdfTableHeader
    {
        internal readonly List<pdfTableColumn> Columns = new List<pdfTableColumn>();

        internal List<string> Names => Columns.ConvertAll(column => column.Name);

        public void addColumn(pdfTableColumn column)
        {
            Columns.Add(column);
        }
    }

    public class pdfTableColumn
    {
        internal readonly string Name;
        internal readonly predefinedAlignment Alignment;
        internal readonly int Width;

        public pdfTableColumn(string name, predefinedAlignment alignment, int width)
        {
            Name = name;
            Alignment = alignment;
            Width = width;
        }
    }

    public class pdfTableRow
    {
        private readonly pdfTableCell[] cells;

        internal pdfTableRow(int columns)
        {
            cells = new pdfTableCell[columns];
            for (int i = 0; i < columns; i++)
            {
                cells[i] = new pdfTableCell();
            }
        }

        public pdfTableCell this[int index] => cells[index];

        internal List<string> Values => new List<pdfTableCell>(cells).ConvertAll(cell => cell.columnValue);
    }

    public class pdfTableCell
    {
        public string columnValue { get; set; }
    }

    public class pdfTableRowStyle
    {
        internal readonly predefinedFont Font;
        internal readonly int FontSize;
        internal readonly pdfColor FontColor;
        internal readonly pdfColor BackgroundColor;

        public pdfTableRowStyle(predefinedFont font, int fontSize, pdfColor fontColor, pdfColor backgroundColor)
        {
            Font = font;
            FontSize = fontSize;
            FontColor = fontColor;
            BackgroundColor = backgroundColor;
        }
    }
}
