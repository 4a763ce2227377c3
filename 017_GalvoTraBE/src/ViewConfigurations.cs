/*
 * Defines the column layout for a tabular view of QSO records. The layout is an ordered list of
 * column entries, and each entry pairs an identifier, a caption, an ADIF tag, a value type, a
 * width and whether the user may pick it; a font size and a configuration type are kept beside the
 * list. Init can be called on any instance and returns a separate default layout of 129 entries,
 * numbered 0 to 128 in the order they are added, leaving the receiver as it was. UpdateWidth and
 * GetById search front to back by identifier and stop at the first hit, so where an identifier
 * repeats, only its earliest entry is reached. UpdateWidth matches identifiers exactly, while
 * GetById ignores surrounding spaces and letter case, so the same id string can succeed in one and
 * fail in the other.
 */
using GalvoTra.BE;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// The type is serialized as a collection of its ViewConfiguration items under the
    /// data-contract namespace given here. That namespace string becomes part of every stored
    /// layout, so changing it means layouts saved earlier no longer match the contract when they
    /// are read back.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ViewConfigurations : List<ViewConfiguration>
    {
        #region metodi
        /// <summary>
        /// Init sets this to Full through an object initializer, which reaches the private field
        /// directly. An instance made by the parameterless constructor alone keeps the enum's
        /// default zero value, and nothing else in this class reads the field.
        /// </summary>
        private ConfigurationType configType;
        /// <summary>
        /// Starts at 8 for every instance. Init does not change it, so the default layout it
        /// returns also carries 8.
        /// </summary>
        private float fontSize = 8;


        /// <summary>
        /// Creates an empty list, and Init relies on it for the instance it fills. A bare instance
        /// needs Init's result or items added by the caller before UpdateWidth or GetById can find
        /// anything in it.
        /// </summary>
        public ViewConfigurations()
        {
        }

        /// <summary>
        /// Stores whatever value it is given with no range check, so a zero or negative size passes
        /// through unchanged to whoever reads it.
        /// </summary>
        [DataMember]
        public float FontSize { get => fontSize; set => fontSize = value; }
        /// <summary>
        /// Wraps configType directly. Full is the only value this class assigns (in Init), and any
        /// meaning of the other values is left to callers.
        /// </summary>
        [DataMember]
        public ConfigurationType ConfigType { get => configType; set => configType = value; }

        /// <summary>
        /// Builds a new list rather than filling this one, so the result must be kept, e.g. var
        /// layout = new ViewConfigurations().Init(); the receiver itself is not altered. Every
        /// block below follows one pattern: a fresh entry, the next Order number, identifier,
        /// caption, ADIF tag, Selectable, value type, then Add. Because Add order and Order agree,
        /// index i of the returned list holds the entry with Order i.
        /// </summary>
        public ViewConfigurations Init()
        {
            // The object initializer writes the private configType field. FontSize is not set
            // here, so it stays at its default of 8.
            var configs = new ViewConfigurations() {  configType = ConfigurationType.Full };
            // Post-increment hands out the current value before raising it: the first entry gets
            // Order 0 and the counter becomes 1, and after the 129th Add it stands at 129.
            // Inserting, removing or moving a block renumbers every block after it. That would
            // also break the correspondence where a placeholder named ColumnNN, or an
            // APP_COLUMN_NN tag, sits at Order NN minus 1.
            int iOrder = 0;
            // This QSO instance serves only to answer GetProperty calls, whose Name and
            // Description supply the caption and identifier of several entries below. The property
            // names are passed as strings, so the compiler does not check that they still match
            // QSO.
            var testqso = new QSO();
            // One variable is reused for all 129 entries. ViewConfiguration is a reference type
            // (GetById can return null for it), so each block must start with a new instance.
            // Without it, the assignments would rewrite the entry already added and Add would
            // store the same object more than once.
            ViewConfiguration oConfig;
            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 0. Here the identifier and caption share one text, as in most hard-coded
            // entries, while the ADIF tag is upper case. GetById would also find this entry for
            // "number", since it compares trimmed, upper-cased strings.
            oConfig.ColumnId = "Number";
            oConfig.ColumnName = "Number";
            oConfig.ADIFColumn = "NUMBER";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;

            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "CallSign";
            oConfig.ColumnName = "CallSign";
            oConfig.ADIFColumn = "CALL";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Orders 2 and 3 use the short captions RST_TX and RST_RX for the sent and received
            // RST tags. Both are typed Integer, like the serial-number entries at Order 4 (STX)
            // and Order 23 (SRX).
            oConfig.ColumnId = "RstGiven";
            oConfig.ColumnName = "RST_TX";
            oConfig.ADIFColumn = "RST_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "RstRec";
            oConfig.ColumnName = "RST_RX";
            oConfig.ADIFColumn = "RST_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QsoNumber";
            oConfig.ColumnName = "Qso_TX";
            oConfig.ADIFColumn = "STX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // In entries built from QSO metadata, the identifier comes from the property's
            // Description and the caption from its Name. GetById and UpdateWidth must therefore be
            // given that Description text, not the property name NameSent. GetProperty is called
            // twice per such entry, once for each value.
            oConfig.ColumnId = testqso.GetProperty("NameSent").Description;
            oConfig.ColumnName = testqso.GetProperty("NameSent").Name;
            oConfig.ADIFColumn = "MY_NAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Name").Description;
            oConfig.ColumnName = testqso.GetProperty("Name").Name;
            oConfig.ADIFColumn = "NAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 7; the 8 in APP_COLUMN_8 is Order plus 1, as with every APP_COLUMN_ tag in
            // this method. This is the first of two entries with identifier Heading.
            // GetById("Heading") and UpdateWidth("Heading", ...) reach this unselectable String
            // entry, never the Integer HEADING entry at Order 26.
            oConfig.ColumnId = "Heading";
            oConfig.ColumnName = "Heading";
            oConfig.ADIFColumn = "APP_COLUMN_8";
            // One of only three entries created with Selectable false, together with Subheading at
            // Order 8 and Column120 at Order 119. Every other entry is created selectable.
            oConfig.Selectable = false;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Subheading";
            oConfig.ColumnName = "Subheading";
            oConfig.ADIFColumn = "APP_COLUMN_9";
            oConfig.Selectable = false;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Country";
            oConfig.ColumnName = "Country";
            // This "Country" entry maps to the exchange field COUNTRYPREFIX. The entry that
            // follows, captioned "Prefix", maps to PFX (the QSO's prefix, not its CQ zone).
            oConfig.ADIFColumn = "COUNTRYPREFIX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "CountryPrefix";
            oConfig.ColumnName = "Prefix";
            oConfig.ADIFColumn = "PFX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("State").Description;
            oConfig.ColumnName = testqso.GetProperty("State").Name;
            oConfig.ADIFColumn = "STATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Locator";
            oConfig.ColumnName = "Grid";
            oConfig.ADIFColumn = "GRIDSQUARE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Identifier Frequency, caption Band, tag BAND: the three names need not agree. A
            // lookup by identifier must use Frequency, even though both caption and tag name the
            // band.
            oConfig.ColumnId = "Frequency";
            oConfig.ColumnName = "Band";
            oConfig.ADIFColumn = "BAND";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // TimeOn is typed as Time, and so is TimeOff later, like the via-op times; a Date
            // type left both columns empty, as a time of day does not read as a date.
            oConfig.ColumnId = "TimeOn";
            oConfig.ColumnName = "TimeOn";
            oConfig.ADIFColumn = "TIME_ON";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Time;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("RxFrequency").Description;
            oConfig.ColumnName = testqso.GetProperty("RxFrequency").Name;
            oConfig.ADIFColumn = "FREQ_RX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 16 has the hard-coded identifier BandRx and tag APP_COLUMN_17. The entry after
            // it takes its identifier from the Description of the QSO property BandRx and maps to
            // BAND_RX. If that Description also reads BandRx, identifier lookups stop at this
            // earlier entry.
            oConfig.ColumnId = "BandRx";
            oConfig.ColumnName = "BandRx";
            oConfig.ADIFColumn = "APP_COLUMN_17";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("BandRx").Description;
            oConfig.ColumnName = testqso.GetProperty("BandRx").Name;
            oConfig.ADIFColumn = "BAND_RX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QsoComplete";
            oConfig.ColumnName = "Complete";
            oConfig.ADIFColumn = "APP_COLUMN_19";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // IsRepeat is the only entry whose ADIF tag is empty. Code that finds or writes
            // columns by tag has to allow for this Boolean entry having none.
            oConfig.ColumnId = "IsRepeat";
            oConfig.ColumnName = "IsRepeat";
            oConfig.ADIFColumn = string.Empty;
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Boolean;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Orders 20, 21, 24 and 25, like several later QSL-related entries, take identifier
            // and caption from QSO metadata. Each string passed to GetProperty must name a
            // property that QSO's GetProperty recognizes for these lines to build the entry.
            oConfig.ColumnId = testqso.GetProperty("Qsl_Sent").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Sent").Name;
            oConfig.ADIFColumn =  "QSL_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Qsl_Sent_Via").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Sent_Via").Name;
            oConfig.ADIFColumn = "QSL_SENT_VIA";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Mode";
            oConfig.ColumnName = "Mode";
            oConfig.ADIFColumn = "MODE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QsoNumberReceived";
            oConfig.ColumnName = "Qso_RX";
            oConfig.ADIFColumn = "SRX";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Qsl_Rcvd").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Rcvd").Name;
            oConfig.ADIFColumn =  "QSL_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Qsl_Rcvd_Via").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Rcvd_Via").Name;
            oConfig.ADIFColumn = "QSL_RCVD_VIA";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 26 repeats the identifier Heading with a different tag, type and Selectable
            // value. Both lookup methods return at the first match, so this entry can be reached
            // by position or by tag, but not by identifier.
            oConfig.ColumnId = "Heading";
            oConfig.ColumnName = "Heading";
            oConfig.ADIFColumn = "HEADING";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 27, one less than the 28 in its name. Like the placeholders 29, 84, 103, 104
            // and 110, its ADIF tag is the caption text itself rather than an APP_COLUMN_ name, so
            // matching it by tag must use that text.
            oConfig.ColumnId = "Column28";
            oConfig.ColumnName = "Column 28";
            oConfig.ADIFColumn = "Column 28";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column29";
            oConfig.ColumnName = "Column 29";
            oConfig.ADIFColumn = "Column 29";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Lotw_Qsl_Sent").Description;
            oConfig.ColumnName = testqso.GetProperty("Lotw_Qsl_Sent").Name;
            oConfig.ADIFColumn = "LOTW_QSL_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "TimeOff";
            oConfig.ColumnName = "TimeOff";
            oConfig.ADIFColumn = "TIME_OFF";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Time;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // The tag QSLSDATE appears twice: here as a Date entry at Order 31, and at Order 50 as
            // the String entry QslSentDate. QSLRDATE is shared the same way by Orders 40 and 53.
            // Code that scans the list in order by tag reaches the Date entries first.
            oConfig.ColumnId = testqso.GetProperty("Qsl_Sent_Date").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Sent_Date").Name;
            oConfig.ADIFColumn = "QSLSDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Lotw_Qsl_Rcvd").Description;
            oConfig.ColumnName = testqso.GetProperty("Lotw_Qsl_Rcvd").Name;
            oConfig.ADIFColumn = "LOTW_QSL_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "LogBook";
            oConfig.ColumnName = "LogBook";
            oConfig.ADIFColumn = "APP_Log4OM_LOGBOOK_NAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // This identifier appears again later, also as String. Identifier lookups return
            // this entry, because it comes first.
            oConfig.ColumnId = "Propagation";
            oConfig.ColumnName = "Propagation";
            oConfig.ADIFColumn = "PROP_MODE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "SatelliteName";
            oConfig.ColumnName = "Satellite Name";
            oConfig.ADIFColumn = "SAT_NAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // Order 36, Boolean, tag APP_COLUMN_37. The identifier SatelliteMode repeats at Order
            // 39 as a String mapped to SAT_MODE. Both lookup methods stop here, so width updates
            // and GetById results for SatelliteMode concern only this Boolean entry.
            oConfig.ColumnId = "SatelliteMode";
            oConfig.ColumnName = "Satellite Mode";
            oConfig.ADIFColumn = "APP_COLUMN_37";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Boolean;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Distance";
            oConfig.ColumnName = "Distance";
            // One of four Decimal entries; the others are the placeholders at Orders 38, 106 and
            // 126. Latitude and Longitude, by contrast, are typed String.
            oConfig.ADIFColumn = "DISTANCE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Decimal;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column39";
            oConfig.ColumnName = "Column 39";
            oConfig.ADIFColumn = "APP_COLUMN_39";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Decimal;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // The second SatelliteMode is captioned Mode, like the plain mode column at Order 22,
            // so neither its identifier nor its caption picks it out uniquely. Only its Order 39
            // or its SAT_MODE tag does.
            oConfig.ColumnId = "SatelliteMode";
            oConfig.ColumnName = "Mode";
            oConfig.ADIFColumn = "SAT_MODE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Qsl_Rcvd_Date").Description;
            oConfig.ColumnName = testqso.GetProperty("Qsl_Rcvd_Date").Name;
            oConfig.ADIFColumn = "QSLRDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Power";
            oConfig.ColumnName = "Power";
            oConfig.ADIFColumn = "TX_PWR";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Contest";
            oConfig.ColumnName = "Contest";
            oConfig.ADIFColumn = "CONTEST_ID";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Latitude";
            oConfig.ColumnName = "Latitude";
            oConfig.ADIFColumn = "LAT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column45";
            oConfig.ColumnName = "Column 45";
            oConfig.ADIFColumn = "APP_COLUMN_45";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column46";
            oConfig.ColumnName = "Column 46";
            oConfig.ADIFColumn = "APP_COLUMN_46";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Longitude";
            oConfig.ColumnName = "Longitude";
            oConfig.ADIFColumn = "LON";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslSent";
            oConfig.ColumnName = "QslSent";
            oConfig.ADIFColumn = "APP_Log4OM_QSL_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Lotw_Qsl_SentDate").Description;
            oConfig.ColumnName = testqso.GetProperty("Lotw_Qsl_SentDate").Name;
            oConfig.ADIFColumn = "LOTW_QSLSDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = testqso.GetProperty("Lotw_Qsl_RcvdDate").Description;
            oConfig.ColumnName = testqso.GetProperty("Lotw_Qsl_RcvdDate").Name;
            oConfig.ADIFColumn = "LOTW_QSLRDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslSentDate";
            oConfig.ColumnName = "QslSentDate";
            // At Order 50 this reuses the QSLSDATE tag of the Date entry at Order 31 but is typed
            // String, so the same tag is read through two different value types depending on which
            // entry a caller uses.
            oConfig.ADIFColumn = "QSLSDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslRec";
            oConfig.ColumnName = "QslRec";
            oConfig.ADIFColumn = "APP_Log4OM_QSL_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column53";
            oConfig.ColumnName = "Column 53";
            oConfig.ADIFColumn = "APP_COLUMN_53";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslRecDate";
            oConfig.ColumnName = "QslRecDate";
            // Counterpart of Order 50 for received dates: it shares QSLRDATE with the Date entry
            // at Order 40 and is typed String.
            oConfig.ADIFColumn = "QSLRDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "LotWSent";
            oConfig.ColumnName = "LotWSent";
            oConfig.ADIFColumn ="APP_Log4OM_LOTW_QSL_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "LotWRec";
            oConfig.ColumnName = "LotWRec";
            oConfig.ADIFColumn = "APP_Log4OM_LOTW_QSL_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "OperatorName";
            oConfig.ColumnName = "Operator";
            oConfig.ADIFColumn = "OPERATOR";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "StationCallsign";
            oConfig.ColumnName = "StationCallsign";
            oConfig.ADIFColumn = "STATION_CALLSIGN";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ApiSRV";
            oConfig.ColumnName = "ApiSRV";
            oConfig.ADIFColumn = "APP_Log4OM_ARGS_SRV";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column60";
            oConfig.ColumnName = "Column 60";
            oConfig.ADIFColumn = "APP_COLUMN_60";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslSentVia";
            oConfig.ColumnName = "QslSentVia";
            oConfig.ADIFColumn = "APP_Log4OM_QSL_SENT_VIA";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "QslRecVia";
            oConfig.ColumnName = "QslRecVia";
            oConfig.ADIFColumn = "APP_Log4OM_QSL_RCVD_VIA";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "eQSLSent";
            oConfig.ColumnName = "eQSLSent";
            oConfig.ADIFColumn = "APP_Log4OM_EQSL_QSL_SENT";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "eQSLRec";
            oConfig.ColumnName = "eQSLRec";
            oConfig.ADIFColumn = "APP_Log4OM_EQSL_QSL_RCVD";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column65";
            oConfig.ColumnName = "Column 65";
            oConfig.ADIFColumn = "APP_COLUMN_65";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column66";
            oConfig.ColumnName = "Column 66";
            oConfig.ADIFColumn = "APP_COLUMN_66";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column67";
            oConfig.ColumnName = "Column 67";
            oConfig.ADIFColumn = "APP_COLUMN_67";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column68";
            oConfig.ColumnName = "Column 68";
            oConfig.ADIFColumn = "APP_COLUMN_68";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column69";
            oConfig.ColumnName = "Column 69";
            oConfig.ADIFColumn = "APP_COLUMN_69";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column70";
            oConfig.ColumnName = "Column 70";
            oConfig.ADIFColumn = "APP_COLUMN_70";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column71";
            oConfig.ColumnName = "Column 71";
            oConfig.ADIFColumn = "APP_COLUMN_71";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column72";
            oConfig.ColumnName = "Column 72";
            oConfig.ADIFColumn = "APP_COLUMN_72";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column73";
            oConfig.ColumnName = "Column 73";
            oConfig.ADIFColumn = "APP_COLUMN_73";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column74";
            oConfig.ColumnName = "Column 74";
            oConfig.ADIFColumn = "APP_COLUMN_74";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column75";
            oConfig.ColumnName = "Column 75";
            oConfig.ADIFColumn = "APP_COLUMN_75";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column76";
            oConfig.ColumnName = "Column 76";
            oConfig.ADIFColumn = "APP_COLUMN_76";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column77";
            oConfig.ColumnName = "Column 77";
            oConfig.ADIFColumn = "APP_COLUMN_77";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column78";
            // Placeholder captions are not uniform. Column78, Column79, Column85, Column111,
            // Column116, Column122 and Column123 have no space, while the rest read "Column NN",
            // so a placeholder cannot be found reliably from a caption pattern.
            oConfig.ColumnName = "Column78";
            oConfig.ADIFColumn = "APP_COLUMN_78";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column79";
            oConfig.ColumnName = "Column79";
            oConfig.ADIFColumn = "APP_COLUMN_79";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column80";
            oConfig.ColumnName = "Column 80";
            oConfig.ADIFColumn = "APP_COLUMN_80";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column81";
            oConfig.ColumnName = "Column 81";
            oConfig.ADIFColumn = "APP_COLUMN_81";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column82";
            oConfig.ColumnName = "Column 82";
            oConfig.ADIFColumn = "APP_COLUMN_82";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column83";
            oConfig.ColumnName = "Column 83";
            oConfig.ADIFColumn = "APP_COLUMN_83";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column84";
            oConfig.ColumnName = "Column 84";
            oConfig.ADIFColumn = "Column 84";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column85";
            oConfig.ColumnName = "Column85";
            oConfig.ADIFColumn = "APP_COLUMN_85";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column86";
            oConfig.ColumnName = "Column 86";
            oConfig.ADIFColumn = "APP_COLUMN_86";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column87";
            oConfig.ColumnName = "Column 87";
            oConfig.ADIFColumn = "APP_COLUMN_87";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column88";
            oConfig.ColumnName = "Column 88";
            oConfig.ADIFColumn = "APP_COLUMN_88";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            // This is the second "Propagation" entry, typed as String like the first: both fill
            // the first column's cell, which a Date type blanked. Identifier-based lookups never
            // reach it, because the earlier entry with the same identifier comes first.
            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Propagation";
            oConfig.ColumnName = "Propagation";
            oConfig.ADIFColumn = "PROP_MODE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column90";
            oConfig.ColumnName = "Column 90";
            oConfig.ADIFColumn = "APP_COLUMN_90";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column91";
            oConfig.ColumnName = "Column 91";
            oConfig.ADIFColumn = "APP_COLUMN_91";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // One of eight Date entries, with Orders 31, 40, 48, 49, 92, 99 and 100. By contrast,
            // QslSentDate and QslRecDate at Orders 50 and 53 are typed String.
            oConfig.ColumnId = "LotWSentDate";
            oConfig.ColumnName = "LotWSentDate";
            oConfig.ADIFColumn =  "APP_Log4OM_LOTW_QSLSDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "LotWRecDate";
            oConfig.ColumnName = "LotWRecDate";
            oConfig.ADIFColumn = "APP_Log4OM_LOTW_QSLRDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column94";
            oConfig.ColumnName = "Column 94";
            oConfig.ADIFColumn = "APP_COLUMN_94";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column95";
            oConfig.ColumnName = "Column 95";
            oConfig.ADIFColumn = "APP_COLUMN_95";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column96";
            oConfig.ColumnName = "Column 96";
            oConfig.ADIFColumn = "APP_COLUMN_96";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column97";
            oConfig.ColumnName = "Column 97";
            oConfig.ADIFColumn = "APP_COLUMN_97";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column98";
            oConfig.ColumnName = "Column 98";
            oConfig.ADIFColumn = "APP_COLUMN_98";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column99";
            oConfig.ColumnName = "Column 99";
            oConfig.ADIFColumn = "APP_COLUMN_99";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "eQSLSentDate";
            oConfig.ColumnName = "eQSLSentDate";
            oConfig.ADIFColumn = "APP_Log4OM_EQSL_QSLSDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "eQSLRecDate";
            oConfig.ColumnName = "eQSLRecDate";
            oConfig.ADIFColumn = "APP_Log4OM_EQSL_QSLRDATE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Date;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column102";
            oConfig.ColumnName = "Column 102";
            oConfig.ADIFColumn = "APP_COLUMN_102";
            oConfig.Selectable = true;
            // One of four Boolean entries, with IsRepeat at Order 19, SatelliteMode at Order 36
            // and Column123 at Order 122.
            oConfig.ConfigType = ItemType.Boolean;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column103";
            oConfig.ColumnName = "Column 103";
            oConfig.ADIFColumn = "Column 103";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column104";
            oConfig.ColumnName = "Column 104";
            oConfig.ADIFColumn = "Column 104";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column105";
            oConfig.ColumnName = "Column 105";
            oConfig.ADIFColumn = "APP_COLUMN_105";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column106";
            oConfig.ColumnName = "Column 106";
            oConfig.ADIFColumn = "APP_COLUMN_106";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column107";
            oConfig.ColumnName = "Column 107";
            oConfig.ADIFColumn = "APP_COLUMN_107";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Decimal;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column108";
            oConfig.ColumnName = "Column 108";
            oConfig.ADIFColumn = "APP_COLUMN_108";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column109";
            oConfig.ColumnName = "Column 109";
            oConfig.ADIFColumn = "APP_COLUMN_109";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column110";
            oConfig.ColumnName = "Column 110";
            oConfig.ADIFColumn = "Column 110";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column111";
            oConfig.ColumnName = "Column111";
            oConfig.ADIFColumn = "APP_COLUMN_111";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // The identifier starts with a space. GetById trims both sides, so GetById("SatRefNo")
            // and GetById(" satrefno ") both find Order 111. UpdateWidth compares exactly and
            // changes this width only when given " SatRefNo" with the leading space.
            oConfig.ColumnId = " SatRefNo";
            oConfig.ColumnName = "Sat Ref No";
            oConfig.ADIFColumn = "APP_SATREFNO";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            // SatViaOpName here and ViaOpName at Order 116 share the caption Sat Via Op Name. The
            // QTH pair (Orders 114 and 118) and the Here pair (117 and 123) also share captions,
            // so only identifier, tag or Order tells each pair apart.
            oConfig.ColumnId = "SatViaOpName";
            oConfig.ColumnName = "Sat Via Op Name";
            oConfig.ADIFColumn = "APP_SATVIAOPNAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column114";
            oConfig.ColumnName = "Column 114";
            oConfig.ADIFColumn = "APP_COLUMN_114";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "SatViaOpQth";
            oConfig.ColumnName = "Sat Via Op QTH";
            oConfig.ADIFColumn = "APP_SATVIAOPQTH";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column116";
            oConfig.ColumnName = "Column116";
            oConfig.ADIFColumn = "APP_COLUMN_116";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpName";
            oConfig.ColumnName = "Sat Via Op Name";
            oConfig.ADIFColumn = "APP_VIAOPNAME";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "SatViaOpHere";
            oConfig.ColumnName = "Sat Via Op Here";
            oConfig.ADIFColumn = "APP_SATVIAOPHERE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpQth";
            oConfig.ColumnName = "Sat Via Op QTH";
            oConfig.ADIFColumn = "APP_VIAOPQTH";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column120";
            oConfig.ColumnName = "Column 120";
            oConfig.ADIFColumn = "APP_COLUMN_120";
            // The third and last entry created with Selectable false.
            oConfig.Selectable = false;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpUip";
            oConfig.ColumnName = "Sat Via Op UIP";
            oConfig.ADIFColumn = "APP_VIAOPUIP";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column122";
            oConfig.ColumnName = "Column122";
            oConfig.ADIFColumn = "APP_COLUMN_122";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column123";
            oConfig.ColumnName = "Column123";
            oConfig.ADIFColumn = "APP_COLUMN_123";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Boolean;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpHere";
            oConfig.ColumnName = "Sat Via Op Here";
            oConfig.ADIFColumn = "APP_VIAOPHERE";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Integer;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpTimeOn";
            oConfig.ColumnName = "Sat Via Op Time On";
            oConfig.ADIFColumn = "APP_VIAOPTIME_ON";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Time;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "ViaOpTimeOff";
            oConfig.ColumnName = "Sat Via Op Time Off";
            oConfig.ADIFColumn = "APP_VIAOPTIME_OFF";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Time;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column127";
            oConfig.ColumnName = "Column 127";
            oConfig.ADIFColumn = "APP_COLUMN_127";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.Decimal;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column128";
            oConfig.ColumnName = "Column 128";
            oConfig.ADIFColumn = "APP_COLUMN_128";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);

            oConfig = new ViewConfiguration();
            oConfig.Order = iOrder++;
            oConfig.ColumnId = "Column129";
            oConfig.ColumnName = "Column 129";
            oConfig.ADIFColumn = "APP_COLUMN_129";
            oConfig.Selectable = true;
            oConfig.ConfigType = ItemType.String;
            configs.Add(oConfig);
            // Returns the new list: 129 entries with Order 0 to 128 and ConfigType set to Full. A
            // second Init call builds another set of freshly constructed entries, since every
            // block creates its own ViewConfiguration.
            return configs;
        }

        /// <summary>
        /// Sets the width of the first entry whose identifier equals columnId exactly, with case
        /// and spaces significant, then returns at once; no match means no change and no error.
        /// Example: UpdateWidth("Heading", 120) changes Order 7 and leaves Order 26 as it was.
        /// UpdateWidth("heading", 120) changes nothing, though GetById("heading") would find Order
        /// 7.
        /// </summary>
        public void UpdateWidth(string columnId, int newWidth)
        {
            // The loop changes a property of an entry but never adds or removes list items, so
            // enumerating the list while doing so is allowed. The return inside the loop is what
            // limits the update to a single entry.
            foreach (ViewConfiguration configuration in this)
            {
                if (configuration.ColumnId == columnId)
                {
                    // newWidth is stored unchecked, so zero or negative widths are kept as given.
                    configuration.ColumnWidth = newWidth;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the Clone result of the first entry whose identifier matches columnId after both
        /// are trimmed and upper-cased, or null when nothing matches. Example: GetById("
        /// propagation ") compares as PROPAGATION and matches Order 34 before Order 88, so it
        /// returns the clone of Order 34.
        /// </summary>
        public ViewConfiguration GetById(string columnId)
        {
            foreach (ViewConfiguration configuration in this)
            {
                // Both sides are recomputed on every pass. A null columnId throws
                // NullReferenceException at the first entry, but on an empty list the loop body
                // never runs and null is returned. ToUpper follows the current culture's casing
                // rules, which differ for some letters, with the Turkish dotted and dotless i as
                // the well-known case.
                if (configuration.ColumnId.Trim().ToUpper() == columnId.Trim().ToUpper())
                {
                    // Clone's result is cast back to ViewConfiguration, so Clone must produce that
                    // type, or the cast throws InvalidCastException.
                    return (ViewConfiguration)configuration.Clone();
                }
            }
            // Reached when no identifier matches, including every call on an empty list, so
            // callers must check for null before using the result.
            return null;
        }
        #endregion
    }
}
