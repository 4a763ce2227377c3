namespace Log4OmCommunicator.Properties
{
    /// <summary>
    /// The notifier's named resource strings.
    /// </summary>
    internal static class Resources
    {
        internal static string StorageConfiguration_SaveConfiguration
        {
            get { return "Error while saving the configuration"; }
        }
    }
}
