namespace Log4OmCommunicator.BL
{
    public static partial class NotificationManagement
    {
        /// <summary>
        /// Display name of the one notification type that the notifier registers with Growl; the
        /// logbook's spot alerts arrive as pushes of this type.
        /// </summary>
        private const string GrowlNotificationType = "Spot";
    }
}
