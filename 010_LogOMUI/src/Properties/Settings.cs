/*
 * Exposes the program's settings as typed properties over ApplicationSettingsBase, all reached
 * through one shared synchronized instance, Default. Each getter reads the base indexer under its
 * own property name and casts the returned object to the declared type. When the config file has
 * no value, the text of the DefaultSettingValue attribute is used. Only Culture is user-scoped and
 * writable: the language menu sets it and calls Save, so it lasts per user across starts. Every
 * other setting stays fixed while the program runs.
 */
namespace LogOMUI.Properties
{
    /// <summary>
    /// The program's settings (the web addresses of the online services point at this machine,
    /// http://localhost:8089/ and ftp://localhost:8021/, the stand-in server of stubs/OnlineServices;
    /// InternetCheckUrl is the host name whose resolution tells that the network is there; change
    /// them in the applicationSettings section of LogOMUI.exe.config).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the new instance so that reads and writes of setting values from
        /// different threads are serialized. Being static and set once, this one object is shared
        /// by every caller of Default, so a Culture change is seen everywhere at once.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            // Hands out the same wrapper on each call; the values themselves are loaded on first
            // property access, not here.
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application scope leaves this value without a setter and Save never writes it, so the
        /// config file is the only place it can change. The attribute's text is the fallback when
        /// the file omits the entry.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/awards/")]
        public string AwardDownload
        {
            // The indexer key must match the property name exactly; a key with no matching
            // property throws SettingsPropertyNotFoundException instead of returning null.
            get { return (string)this["AwardDownload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/awards/awardlist.txt")]
        public string AwardList
        {
            get { return (string)this["AwardList"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/bratavex/associations.csv")]
        public string BRATAVEXAssociationsDownload
        {
            get { return (string)this["BRATAVEXAssociationsDownload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/bratavex/maps?summit=")]
        public string BRATAVEXMaps
        {
            get { return (string)this["BRATAVEXMaps"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/clublog/cty.php?api=")]
        public string ClubLogException
        {
            get { return (string)this["ClubLogException"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/clublog/mostwanted.php")]
        public string ClubLogMostWantedGeneric
        {
            get { return (string)this["ClubLogMostWantedGeneric"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string ClubLogUploadCode
        {
            get { return (string)this["ClubLogUploadCode"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/clublog/realtime.php")]
        public string ClubLogUploadLink
        {
            get { return (string)this["ClubLogUploadLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/clublog")]
        public string ClublogNameSpace
        {
            get { return (string)this["ClublogNameSpace"]; }
        }

        /// <summary>
        /// Declared as int, so the default text "240" and any config entry are converted to Int32
        /// by the settings provider before the getter's cast unboxes it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("240")]
        public int ClusterHeartbeat
        {
            // The cast is an unbox, so it only works because the stored value is already an int,
            // not a string.
            get { return (int)this["ClusterHeartbeat"]; }
        }

        /// <summary>
        /// User scope is what gives this setting a setter; the value is kept in the per-user
        /// settings store, not in the program's config file.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("en-US")]
        public string Culture
        {
            // Falls back to "en-US" until a culture has been chosen and saved from the language
            // menu.
            get { return (string)this["Culture"]; }
            // Setting the value only changes it in memory; the language menu's click handler calls
            // Save right after, and without that the choice would be lost when the program exits.
            set { this["Culture"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/countries/cty.xml")]
        public string DownloadCountries
        {
            get { return (string)this["DownloadCountries"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/iota/fulllist.json")]
        public string DownloadIOTA
        {
            get { return (string)this["DownloadIOTA"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/scl/wwff.scl")]
        public string DownloadSCC
        {
            get { return (string)this["DownloadSCC"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/scl/dx-world_5.scl")]
        public string DownloadSCL
        {
            get { return (string)this["DownloadSCL"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/")]
        public string EqslBaseUrl
        {
            get { return (string)this["EqslBaseUrl"]; }
        }

        /// <summary>
        /// Another int setting converted from its attribute text, so the getter's cast is an unbox
        /// of 3000 unless the config file overrides it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3000")]
        public int EqslDelay
        {
            get { return (int)this["EqslDelay"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/DisplayeQSL.cfm")]
        public string EqslImageURL
        {
            get { return (string)this["EqslImageURL"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/ImportADIF.cfm")]
        public string EqslURL
        {
            get { return (string)this["EqslURL"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/DownloadInBox.cfm")]
        public string EqslURLDownload
        {
            get { return (string)this["EqslURLDownload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/downloadedfiles/")]
        public string EqslURLDownloadAdif
        {
            get { return (string)this["EqslURLDownloadAdif"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/eqsl/")]
        public string EqslURLInternalDownload
        {
            get { return (string)this["EqslURLInternalDownload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hamqth/")]
        public string HAMQthComLink
        {
            get { return (string)this["HAMQthComLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hrdlog/propagation")]
        public string HRDImageLink
        {
            get { return (string)this["HRDImageLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hrdlog/NewEntry.aspx")]
        public string HRDLog
        {
            get { return (string)this["HRDLog"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hrdlog/OnAir.aspx")]
        public string HRDLogOnAir
        {
            get { return (string)this["HRDLogOnAir"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hamqth/xml.php")]
        public string HamQTHSearchLink
        {
            get { return (string)this["HamQTHSearchLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hamqth")]
        public string HamQTHSearchNamespace
        {
            get { return (string)this["HamQTHSearchNamespace"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hamqth/qso_realtime.php")]
        public string HamQTHUploadUrl
        {
            get { return (string)this["HamQTHUploadUrl"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/hrdlog/SuperCluster.aspx?band=")]
        public string HrdLogSuperCluster
        {
            get { return (string)this["HrdLogSuperCluster"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/iota/maps?group=")]
        public string IOTAMaps
        {
            get { return (string)this["IOTAMaps"]; }
        }

        /// <summary>
        /// Unlike the settings around it, this default is a bare host name with no scheme, port or
        /// path.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("localhost")]
        public string InternetCheckUrl
        {
            get { return (string)this["InternetCheckUrl"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/lotw/lotwreport.adi")]
        public string LOTWDownload
        {
            get { return (string)this["LOTWDownload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/lotw/upload")]
        public string LOTWUpload
        {
            get { return (string)this["LOTWUpload"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/lotw/lotw-user-activity.csv")]
        public string LoTWUsersList
        {
            get { return (string)this["LoTWUsersList"]; }
        }

        /// <summary>
        /// Read as an int, so only whole years can be configured; the default gives one year.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public int LotwMaxAgeInYears
        {
            get { return (int)this["LotwMaxAgeInYears"]; }
        }

        /// <summary>
        /// This default and the next one use the ftp scheme on a different port from the http
        /// defaults that surround them.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("ftp://localhost:8021/noaa/DGD.txt")]
        public string NOAAGeoMagneticDataDGD
        {
            get { return (string)this["NOAAGeoMagneticDataDGD"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("ftp://localhost:8021/noaa/DSD.txt")]
        public string NOAAGeoMagneticDataDSD
        {
            get { return (string)this["NOAAGeoMagneticDataDSD"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/noaa/predicted-solar-cycle.json")]
        public string NOAAGeoMagneticDataPredict
        {
            get { return (string)this["NOAAGeoMagneticDataPredict"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrzcq/")]
        public string QRZCQLink
        {
            get { return (string)this["QRZCQLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrzcq/xml/")]
        public string QRZCQSearchLink
        {
            get { return (string)this["QRZCQSearchLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrzcq")]
        public string QRZCQSearchNamespace
        {
            get { return (string)this["QRZCQSearchNamespace"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrz/db/")]
        public string QRZComLink
        {
            get { return (string)this["QRZComLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrz/xml/current/")]
        public string QRZSearchLink
        {
            get { return (string)this["QRZSearchLink"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrz")]
        public string QRZSearchNamespace
        {
            get { return (string)this["QRZSearchNamespace"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qrz/logbook/api")]
        public string QrzComLogbook
        {
            get { return (string)this["QrzComLogbook"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/bratavex/summitslist.csv")]
        public string SummitListDownload
        {
            get { return (string)this["SummitListDownload"]; }
        }

        /// <summary>
        /// This default is a plain name rather than an address, the only such string among these
        /// settings apart from the host name above.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("station_data")]
        public string TQSLDataFile
        {
            get { return (string)this["TQSLDataFile"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:8089/qslmanager/?call=")]
        public string VALDEVEXManagerUrl
        {
            // Like every getter in this class, it returns whatever the config file holds without
            // checking it, so a malformed address only shows up where it is used.
            get { return (string)this["VALDEVEXManagerUrl"]; }
        }
    }
}
