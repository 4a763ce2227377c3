/*
 * Holds the spot grid's column names and header texts. The grid finds each column by its name, and
 * ClusterView stores each user-set width under that same name, so changing a name value loses the
 * width saved for it.
 */
namespace ClusterViewControl
{
    /// <summary>
    /// The spot grid's column names (each column is found by its name) and header texts.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Where a constant has a ...Header partner, the first value is the column's Name and the
        /// partner is its header. For example, TXTcmbEmission names the column "Emission" while
        /// TXTcmbEmissionHeader shows "Mode".
        /// </summary>
        internal const string TXTImport = "Time";
        internal const string TXTCallsign = "Callsign";
        internal const string TXTCL_COUNTRY = "Country";
        internal const string TXTFrequency = "Frequency";
        internal const string TXTCL_NOTE = "Note";
        internal const string TXTCL_BAND = "Band";
        internal const string TXTcmbEmission = "Emission";
        internal const string TXTcmbEmissionHeader = "Mode";
        internal const string TXTUser = "Spotter";
        /// <summary>
        /// Name and header are the same text here, so this pair differs only in use.
        /// </summary>
        internal const string TXTQTE = "QTE";
        internal const string TXTQTEHeader = "QTE";
        internal const string TxtNoteExt = "ExtendedNote";
        internal const string TxtNoteExtHeader = "Info";
        internal const string TxtDirection = "Direction";
        /// <summary>
        /// This name contains a space and has no Header partner, as do TXTNEWOLD and several
        /// others.
        /// </summary>
        internal const string TXTDXCCISWORKED = "DXCC worked";
        internal const string TXTCL_DXCC = "DXCC";
        internal const string TXTSTATIONWORKED = "StationWorked";
        internal const string TXTSTATIONWORKEDHeader = "Station worked";
        internal const string TXTCALLSIGNLOCATION = "CallsignLocator";
        internal const string TXTCONTINENT = "Continent";
        internal const string TXTHighlighted = "Highlighted";
        internal const string TXTLOCATOR = "Locator";
        internal const string TXTRECEIVEDDATETIME = "Received";
        internal const string TXTREPORTERCONTINENT = "SpotterContinent";
        internal const string TXTREPORTERLOCATOR = "SpotterLocator";
        internal const string TXTDXCCBAND = "DxccBand";
        /// <summary>
        /// The name TXTNEWOLD stands as it is; its value is "Band worked", which is itself readable
        /// as a header.
        /// </summary>
        internal const string TXTNEWOLD = "Band worked";
        internal const string TXTNEWDXCCMODE = "DxccMode";
        internal const string TXTNEWDXCCMODEHeader = "Mode worked";
        internal const string TXTNEWDXCCMODEONBAND = "DxccModeOnBand";
        internal const string TXTNEWDXCCMODEONBANDHeader = "Mode worked on band";
        /// <summary>
        /// The LoTW-user column, separate from the three LoTW confirmation columns that follow.
        /// </summary>
        internal const string TXTcmbLOTW = "Lotw";
        internal const string TXTcmbLOTWHeader = "LoTW user";
        /// <summary>
        /// Twelve confirmation columns follow: QSL, eQSL and LoTW, each overall, on the band, on
        /// the mode, and on the mode on the band.
        /// </summary>
        internal const string TXTQSLCONFIRMED = "QslConfirmed";
        internal const string TXTQSLCONFIRMEDHeader = "QSL";
        internal const string TXTEQSLCONFIRMED = "EqslConfirmed";
        internal const string TXTEQSLCONFIRMEDHeader = "eQSL";
        internal const string TXTLOTWCONFIRMED = "LotwConfirmed";
        internal const string TXTLOTWCONFIRMEDHeader = "LoTW";
        internal const string TXTQSLONBAND = "QslOnBand";
        internal const string TXTQSLONBANDHeader = "QSL band";
        internal const string TXTEQSLONBAND = "EqslOnBand";
        internal const string TXTEQSLONBANDHeader = "eQSL band";
        internal const string TXTLOTWONBAND = "LotwOnBand";
        internal const string TXTLOTWONBANDHeader = "LoTW band";
        internal const string TXTQSLCONFIRMEDONMODE = "QslOnMode";
        internal const string TXTQSLCONFIRMEDONMODEHeader = "QSL mode";
        internal const string TXTEQSLCONFIRMEDONMODE = "EqslOnMode";
        internal const string TXTEQSLCONFIRMEDONMODEHeader = "eQSL mode";
        internal const string TXTLOTWCONFIRMEDONMODE = "LotwOnMode";
        internal const string TXTLOTWCONFIRMEDONMODEHeader = "LoTW mode";
        internal const string TXTQSLCONFIRMEDONMODEONBAND = "QslOnModeOnBand";
        internal const string TXTQSLCONFIRMEDONMODEONBANDHeader = "QSL mode on band";
        internal const string TXTEQSLCONFIRMEDONMODEONBAND = "EqslOnModeOnBand";
        internal const string TXTEQSLCONFIRMEDONMODEONBANDHeader = "eQSL mode on band";
        internal const string TXTLOTWCONFIRMEDONMODEONBAND = "LotwOnModeOnBand";
        internal const string TXTLOTWCONFIRMEDONMODEONBANDHeader = "LoTW mode on band";
    }
}
