/*
 * Shows one desktop notification through Growl by registering the running application and a single
 * notification type, then posting under that type.
 */
using Log4OmCommunicator.Common;
using System.Windows.Forms;

internal sealed class GrowlNotifier
{
    public static void Notify(string title, string text)
    {
        var connector = new Growl.Connector.GrowlConnector();
        var application = new Growl.Connector.Application(Application.ProductName);
        var notificationType = new Growl.Connector.NotificationType(Log4OmCommunicator.Common.Log4OmCommunicator.StaticStrings.dje_q38H3SGNPXS22L5E26SQ9KD6KK3_ejd);

        // Registration comes before Notify so Growl knows the application and type named below,
        // and it runs again on every call.
        connector.Register(application, new Growl.Connector.NotificationType[] { notificationType });

        // The title is passed twice, as the notification id and as the displayed title, and the
        // type name must match the registered one.
        var notification = new Growl.Connector.Notification(
            Application.ProductName,
            Log4OmCommunicator.Common.Log4OmCommunicator.StaticStrings.dje_q38H3SGNPXS22L5E26SQ9KD6KK3_ejd,
            title,
            title,
            text);
        connector.Notify(notification);
    }
}
