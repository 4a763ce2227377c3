/*
 * Routes each message from the server by its type and action. Rig and QSO updates are written into
 * the shared state held by StorageFile, which then raises its update notifications. Control and
 * shutdown messages raise StorageFile's shutdown events, and rotator messages are passed straight
 * on to TCPManagement calls. Email and push messages become queue entries on StorageFile's lists.
 * Exceptions are caught and logged rather than rethrown, and message types or actions that no case
 * matches have no effect.
 */
using Growl.Connector;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.BL;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using System;
using System.Linq;
using static Log4OmCommunicator.Common.LogWriter;

namespace Log4OmCommunicator.TCPClient
{
    /// <summary>
    /// Holds no state of its own; everything a message changes lives in StorageFile or goes out
    /// through TCPManagement.
    /// </summary>
    public static class TCPEventManager
    {
        #region *** Public methods ***
        /// <summary>
        /// Handle the event from the server.
        /// </summary>
        /// <param name="message">The message from the server.</param>
        public static void DecodeMessage(GalvoTra.Shared.TCPMessage message)
        {
            // Any exception is logged and swallowed by the catch at the end. That includes one
            // from a null message, which fails on ToString in debug mode or on MessageType
            // otherwise.
            try
            {
                if (StorageFile.DebugMode)
                    LogWriter.Write("Message: " + message.ToString(), Log4OmLogLevel.Debug);

                switch (message.MessageType)
                {
                    case GalvoTra.Shared.MessageTypeEnum.RigStatusMessage:
                        switch (message.MessageAction)
                        {
                            case "CAT_INFO_UPDATE":
                                // Each rig value is only overwritten when its item is valid, so a
                                // rig status that leaves a field out keeps the previous value.
                                GalvoTra.Shared.TCPMessageItem valFrequency = message.Items.GetByKey("VFO_RX_FREQUENCY");
                                if (valFrequency.Valid)
                                    StorageFile.Frequency = valFrequency.ValueDecimal;
                                GalvoTra.Shared.TCPMessageItem valBand = message.Items.GetByKey("BAND");
                                if (valBand.Valid)
                                    StorageFile.Band = valBand.ValueString;
                                GalvoTra.Shared.TCPMessageItem valMode = message.Items.GetByKey("MODE");
                                if (valMode.Valid)
                                    StorageFile.Mode = valMode.ValueString;
                                GalvoTra.Shared.TCPMessageItem valModeForLog = message.Items.GetByKey("MODE_FOR_LOG");
                                if (valModeForLog.Valid)
                                    StorageFile.ModeForLog = valModeForLog.ValueString;
                                GalvoTra.Shared.TCPMessageItem valCatConnected = message.Items.GetByKey("CAT_RUNNING");
                                if (valCatConnected.Valid)
                                    StorageFile.CatConnected = valCatConnected.ValueBoolean;

                                // This is raised even when none of the five items was valid, so
                                // listeners can be notified with unchanged values.
                                StorageFile.RigInformationUpdated();
                                break;
                            case "QSO_INFO_UPDATE":
                                GalvoTra.Shared.TCPMessageItem valCallsignUpdate = message.Items.GetByKey("DX_CALL");
                                if (valCallsignUpdate.Valid)
                                    StorageFile.SelectedCallsign = valCallsignUpdate.ValueString;

                                GalvoTra.Shared.TCPMessageItem valFrequencyUpdate = message.Items.GetByKey("VFO_RX_FREQUENCY");
                                if (valFrequencyUpdate.Valid)
                                    StorageFile.Frequency = valFrequencyUpdate.ValueDecimal;

                                // The check reads the stored callsign, not this message. If an
                                // earlier message set DX_CALL to "X", a later one carrying only a
                                // frequency still stores the frequency and raises the
                                // notification.
                                if (!string.IsNullOrEmpty(StorageFile.SelectedCallsign))
                                    StorageFile.QsoInformationUpdated();
                                break;
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.CommunicatorControl:
                        if (message.MessageAction == "CLOSE_CONNECTION")
                            StorageFile.CallShutdownEvent();
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.RotatorMessage:
                        // Unlike the rig updates, these actions read their items without checking
                        // Valid.
                        switch (message.MessageAction)
                        {
                            case "VFO_RX_FREQUENCY":
                                TCPManagement.SendFrequency(message.Items.GetByKey("VFO_RX_FREQUENCY").ValueDecimal);
                                break;
                            case "POINT_TO_DX":
                                // The cast to int truncates the azimuth toward zero, so 123.9
                                // becomes 123 and -0.5 becomes 0.
                                TCPManagement.SendRotatorMessage((int)message.Items.GetByKey("AZIMUTH").ValueDecimal, message.Items.GetByKey("DX_CALL").ValueString, message.Items.GetByKey("VFO_RX_FREQUENCY").ValueDecimal);
                                break;
                            case "STOP":
                                TCPManagement.StopRotator();
                                break;
                            case "PARK":
                                TCPManagement.ParkAntenna();
                                break;
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.EmailMessage:
                        // The email is added to the list only after all three fields are read, so
                        // a failure on any item leaves the queue unchanged. The error is logged
                        // here and the method continues normally.
                        try
                        {
                            EmailQueue email = new EmailQueue();
                            email.Header = message.Items.GetByKey("EMAIL_SUBJECT").ValueString;
                            email.Body = message.Items.GetByKey("EMAIL_BODY").ValueString;
                            // The server joins the addresses with ';'; they are split with no
                            // trimming and no removal of empty entries. "a@x; b@y" gives "a@x" and " b@y".
                            email.Addresses = message.Items.GetByKey("EMAIL_ADDRESS_LIST").ValueString.Split(';').ToList();
                            StorageFile.EmailList.Add(email);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.PushMessage:
                        // The comparison is ordinal and case-sensitive, so an action of "spot" or
                        // "SPOT" is ignored.
                        if (message.MessageAction == "Spot")
                        {
                            try
                            {
                                PushQueue push = new PushQueue();
                                // Push notifications take their header and body from the same item
                                // keys that email messages use.
                                push.Header = message.Items.GetByKey("EMAIL_SUBJECT").ValueString;
                                push.Body = message.Items.GetByKey("EMAIL_BODY").ValueString;
                                // Enum.Parse is case-sensitive here. An unknown name throws, and
                                // the catch below logs it and drops the push. A numeric string
                                // parses even when it matches no named member.
                                push.NotificationPriority = (Priority)Enum.Parse(typeof(Priority), message.Items.GetByKey("NOTIFICATION_PRIORITY").ValueString);
                                // The notification type does not come from the message; every spot
                                // push gets the type held by NotificationManagement.
                                push.NotificationType = NotificationManagement.SpotNotificationType;
                                StorageFile.PushList.Add(push);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                            }
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.ShutDown:
                        // This fires for every ShutDown message whatever its action, while
                        // CommunicatorControl acts only on "CLOSE_CONNECTION".
                        StorageFile.CallShutdownApplicationEvent();
                        break;
                }
            }
            catch (Exception ex)
            {
                // This is reached only by failures outside the two inner try blocks. Whatever was
                // written to StorageFile before the failure stays written.
                LogWriter.Write(ex);
            }
        }
        #endregion
    }
}
