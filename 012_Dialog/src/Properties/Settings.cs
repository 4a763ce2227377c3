using System.Configuration;

namespace Log4OmCommunicator.Properties
{
    /// <summary>
    /// The notifier's application settings (App.config).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("en-US")]
        public string Culture
        {
            get { return (string)this["Culture"]; }
            set { this["Culture"] = value; }
        }

        /// <summary>
        /// Where the webcam image is posted: the HRDLog webcam route of the local stand-in (stubs/OnlineServices).
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8089/hrdlog/webcam")]
        public string HRDWebcamUploadURL
        {
            get { return (string)this["HRDWebcamUploadURL"]; }
        }
    }
}
