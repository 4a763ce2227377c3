/*
 * Holds one user profile as a property bag with defaults: every string starts empty, every list
 * and nested settings object starts as a new instance owned by this profile, colours and a few
 * numbers start at fixed values, and each new profile gets a fresh UserConfigId. Nothing here
 * checks or links the values; the defaults only let readers use a property without a null check.
 * UserConfigurations is a serializable list of these profiles with nothing added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GalvoTra.BE
{
    /// <summary>
    /// One user profile: station data, online services, colours, cluster, CAT and keyer
    /// settings. Kept with the program configuration in its binary file.
    /// </summary>
    [Serializable]
    public class UserConfiguration
    {
        /// <summary>
        /// These defaults hold for a profile built with new; runtime deserialization of a
        /// [Serializable] type restores the saved values without running the initializers. Bools
        /// without an initializer, such as the Alert flags, start false.
        /// </summary>
        public bool AlertEQSL { get; set; }
        public bool AlertLOTW { get; set; }
        public bool AlertLOTWuser { get; set; }
        public bool AlertQSL { get; set; }
        public bool AlertUnworkedBands { get; set; }
        /// <summary>
        /// string.Empty holds only until a setter runs: setters accept null, so a value assigned
        /// from elsewhere can still be null here and in every other string property.
        /// </summary>
        public string AlternativeBackupFolder { get; set; } = string.Empty;
        public string BackupFolder { get; set; } = string.Empty;
        /// <summary>
        /// BackupRotation starts at 5 and MaximumViewableQsoNumber at 1000; neither has a range
        /// check here.
        /// </summary>
        public int BackupRotation { get; set; } = 5;
        public string Band { get; set; } = string.Empty;
        public bool CatChangeToDigitalOnSpot { get; set; }
        public bool ClublogAutomaticUpload { get; set; }
        public string ClublogCallsign { get; set; } = string.Empty;
        public string ClublogEmail { get; set; } = string.Empty;
        public string ClublogPassword { get; set; } = string.Empty;
        /// <summary>
        /// A new ClusterViewConfigurations is made for each profile; two profiles share one only if
        /// the same object is assigned to both.
        /// </summary>
        public ClusterViewConfigurations ClusterConfig { get; set; } = new ClusterViewConfigurations();
        public bool ClusterModeOnBand { get; set; }
        /// <summary>
        /// No initializer, so this starts at the enum's zero value; QslRequestLabelStatus and
        /// SelectedCat do the same.
        /// </summary>
        public ClusterVisualization ClusterVisualizationBy { get; set; }
        /// <summary>
        /// Color is a struct, so each profile holds its own copy of these defaults rather than a
        /// shared object.
        /// </summary>
        public Color ColorBandNotWorked { get; set; } = Color.Orange;
        public Color ColorHighlighted { get; set; } = Color.Yellow;
        public Color ColorUnworked { get; set; } = Color.Red;
        public Color ColorUserNotWorked { get; set; } = Color.White;
        public Color ColorUserWorked { get; set; } = Color.LightGreen;
        public Color ColorUserWorkedOnBand { get; set; } = Color.Green;
        public Color ColorWorked { get; set; } = Color.LightBlue;
        public string ContestFixedPrefix { get; set; } = string.Empty;
        public string ContestFixedString { get; set; } = string.Empty;
        public string ContestFixedSuffix { get; set; } = string.Empty;
        public string ContestId { get; set; } = string.Empty;
        public bool ContestModeFixed { get; set; }
        public decimal ContestVariableNumber { get; set; }
        public string CustomImage { get; set; } = string.Empty;
        /// <summary>
        /// DbConfiguration and DigiModeSettings, like every nested settings object here, are
        /// created empty with the profile, so their members can be read at once.
        /// </summary>
        public DatabaseConfiguration DbConfiguration { get; set; } = new DatabaseConfiguration();
        public DigitalModeSettings DigiModeSettings { get; set; } = new DigitalModeSettings();
        /// <summary>
        /// Dirty is a plain auto-property: nothing in this class sets it when other properties
        /// change.
        /// </summary>
        public bool Dirty { get; set; }
        public bool DistanceInMiles { get; set; }
        public bool EnrichExternalQSOInfo { get; set; }
        public bool EqslAutomaticUpload { get; set; }
        public bool EqslGetFromLastDownload { get; set; }
        public string EqslHome { get; set; } = string.Empty;
        /// <summary>
        /// DateTime.MinValue lies before any real date, so every real date compares later than this
        /// last-download time until one is stored.
        /// </summary>
        public DateTime EqslLastDownload { get; set; } = DateTime.MinValue;
        public string EqslPassword { get; set; } = string.Empty;
        public string EqslQslRcvd { get; set; } = string.Empty;
        public string EqslQslSent { get; set; } = string.Empty;
        public string EqslUserId { get; set; } = string.Empty;
        public int ExternalSource { get; set; }
        public int ExternalSourceWeb { get; set; } = 1;
        /// <summary>
        /// The seven ForeColor* defaults match the seven Color* names above by suffix; all start
        /// Black except ForeColorUnworked and ForeColorUserWorkedOnBand, which start White.
        /// </summary>
        public Color ForeColorBandNotWorked { get; set; } = Color.Black;
        public Color ForeColorHighlighted { get; set; } = Color.Black;
        public Color ForeColorUnworked { get; set; } = Color.White;
        public Color ForeColorUserNotWorked { get; set; } = Color.Black;
        public Color ForeColorUserWorked { get; set; } = Color.Black;
        public Color ForeColorUserWorkedOnBand { get; set; } = Color.White;
        public Color ForeColorWorked { get; set; } = Color.Black;
        public WindowPositions FormPositions { get; set; } = new WindowPositions();
        public bool HamQthAutomaticUpload { get; set; }
        public string HamQthCallsignUpload { get; set; } = string.Empty;
        public string HamQthPassword { get; set; } = string.Empty;
        public string HamQthPasswordUpload { get; set; } = string.Empty;
        public string HamQthSessionId { get; set; } = string.Empty;
        public string HamQthUser { get; set; } = string.Empty;
        public string HamQthUserUpload { get; set; } = string.Empty;
        public bool HrdAutoAnnounce { get; set; }
        public bool HrdAutoUpload { get; set; }
        public string HrdLogUser { get; set; } = string.Empty;
        public string HrdUploadCode { get; set; } = string.Empty;
        public int IaruRegion { get; set; } = 1;
        public bool InvertSSBSideCW { get; set; }
        public bool InvertSSBSideDigital { get; set; }
        public bool InvertSSBSidePhone { get; set; }
        public bool InvertSSBSideUndefined { get; set; }
        public string LotwExecutablePath { get; set; } = string.Empty;
        /// <summary>
        /// Same MinValue start as EqslLastDownload.
        /// </summary>
        public DateTime LotwLastDownload { get; set; } = DateTime.MinValue;
        public string LotwOwnCall { get; set; } = string.Empty;
        public string LotwPassword { get; set; } = string.Empty;
        public string LotwQslRcvd { get; set; } = string.Empty;
        public string LotwQslSent { get; set; } = string.Empty;
        public string LotwStationId { get; set; } = string.Empty;
        public string LotwTemporaryPath { get; set; } = string.Empty;
        public string LotwTQSLPassword { get; set; } = string.Empty;
        public string LotwUploadStatus { get; set; } = string.Empty;
        public string LotwUserId { get; set; } = string.Empty;
        public int MaximumViewableQsoNumber { get; set; } = 1000;
        public string Mode { get; set; } = string.Empty;
        /// <summary>
        /// Each profile builds its own empty list here and in SelectedClusterBand and
        /// SelectedStatisticBand, so adding to one profile's list never changes another's.
        /// </summary>
        public List<BandPlanEmissionTypeEnum> ModeFilters { get; set; } = new List<BandPlanEmissionTypeEnum>();
        public string My_antenna { get; set; } = string.Empty;
        public string My_city { get; set; } = string.Empty;
        public string My_cnty { get; set; } = string.Empty;
        public string My_country { get; set; } = string.Empty;
        /// <summary>
        /// The zones are ints starting at 0, while the other My_ properties are strings starting
        /// empty.
        /// </summary>
        public int My_cq_zone { get; set; }
        public string My_dxcc { get; set; } = string.Empty;
        public string My_gridsquare { get; set; } = string.Empty;
        public string My_iota { get; set; } = string.Empty;
        public string My_iota_island_id { get; set; } = string.Empty;
        public int My_itu_zone { get; set; }
        public string My_name { get; set; } = string.Empty;
        public string My_postal_code { get; set; } = string.Empty;
        public string My_rig { get; set; } = string.Empty;
        public string My_sig { get; set; } = string.Empty;
        public string My_sig_info { get; set; } = string.Empty;
        public string My_state { get; set; } = string.Empty;
        public string My_street { get; set; } = string.Empty;
        public string MyBratavexRef { get; set; } = string.Empty;
        public string MyFists { get; set; } = string.Empty;
        public string MyUsacaCounties { get; set; } = string.Empty;
        public string MyVuccGrids { get; set; } = string.Empty;
        public bool NoDeleteOnSecondaryBackup { get; set; }
        public bool NormalizeCharacterCasing { get; set; }
        public string Owner_Callsign { get; set; } = string.Empty;
        public int PreferredImage { get; set; }
        public string QrzcomApiKey { get; set; } = string.Empty;
        public bool QrzcomAutoUpload { get; set; }
        public string QrzComPassword { get; set; } = string.Empty;
        public string QrzComSessionId { get; set; } = string.Empty;
        public string QrzComUser { get; set; } = string.Empty;
        public string QrzCQPassword { get; set; } = string.Empty;
        public string QrzCQSessionId { get; set; } = string.Empty;
        public string QrzCQUser { get; set; } = string.Empty;
        public string QslMsg { get; set; } = string.Empty;
        public string QslRcvd { get; set; } = string.Empty;
        public QslRequestLabelStatusEnum QslRequestLabelStatus { get; set; }
        public string QslSent { get; set; } = string.Empty;
        public string QslSentVia { get; set; } = string.Empty;
        public bool RealTimeCountryChecks { get; set; }
        public bool RealtimeQsoLookup { get; set; }
        public bool RunCATatStartup { get; set; }
        public bool RunClusterAtStartup { get; set; }
        public CatSoftwareEnum SelectedCat { get; set; }
        public List<string> SelectedClusterBand { get; set; } = new List<string>();
        public List<string> SelectedStatisticBand { get; set; } = new List<string>();
        public ExternalStartConfigurations StartConfigurations { get; set; } = new ExternalStartConfigurations();
        public string Station_callsign { get; set; } = string.Empty;
        public string TheOperator { get; set; } = string.Empty;
        /// <summary>
        /// The decimal amounts start at 0; nothing here limits their sign or range.
        /// </summary>
        public decimal TransverterAmount { get; set; }
        public decimal TransverterAmountVfoB { get; set; }
        public decimal Tx_pwr_decimal { get; set; }
        public bool UseAlternativeCATLayout { get; set; }
        public bool UseClubLogLookup { get; set; }
        public bool UsePreviousQsoInformations { get; set; }
        public string UserConfigDescription { get; set; } = string.Empty;
        /// <summary>
        /// Guid.NewGuid runs for every profile built with new, so each gets a distinct id; a
        /// profile created and then filled from another's values keeps its own new id unless
        /// UserConfigId is copied too.
        /// </summary>
        public Guid UserConfigId { get; set; } = Guid.NewGuid();
        public NotificationList UserNotificationList { get; set; } = new NotificationList();
        public bool UseSclLookup { get; set; }
        public WCFConfiguration WcfConfiguration { get; set; } = new WCFConfiguration();
        /// <summary>
        /// Ten empty macro slots, as FileManagement.LoadConfig gives a profile saved without keyer
        /// settings; the keyer window fills its ten macro boxes from them.
        /// </summary>
        public WinKeyerConfiguration WkConfiguration { get; set; } = new WinKeyerConfiguration { WkMacros = new List<string>(new[] { "", "", "", "", "", "", "", "", "", "" }) };
        /// <summary>
        /// Last of the nested objects made per profile; together with the strings and lists above,
        /// no reference-typed property of a new profile is null.
        /// </summary>
        public WebUpload WUpload { get; set; } = new WebUpload();
    }

    /// <summary>
    /// The user profiles of the program configuration.
    /// </summary>
    [Serializable]
    public class UserConfigurations : List<UserConfiguration>
    {
    }
}
