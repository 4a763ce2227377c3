// Stand-in for the sharpPDF library (not served): the enumerations that the print code of
// GalvoTra.BL passes to the PDF writer in Pdf.cs. Written from its callers only.
namespace sharpPDF.Enumerators
{
    /// <summary>The standard Type1 fonts the writer embeds by name.</summary>
    public enum predefinedFont
    {
        csHelvetica,
        csHelveticaBold,
        csCourier
    }

    public enum predefinedColor
    {
        csBlack,
        csWhite,
        csRed,
        csSlateBlue,
        csLightGrey,
        csGrey,
        csDarkGrey
    }

    public enum predefinedAlignment
    {
        csLeft,
        csCenter,
        csRight
    }
}
