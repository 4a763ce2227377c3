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
    /// Routes each message from the logbook server to the matching storage update, rotator command
    /// or alert queue. Message types and actions it does not recognise are ignored.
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
            // Any exception is logged and swallowed, so one bad message never stops the caller
            // from reading the next one.
            try
            {
                if (StorageFile.DebugMode)
                    LogWriter.Write("Message: " + message.ToString(), Log4OmLogLevel.Debug);

                switch (message.MessageType)
                {
                    case GalvoTra.Shared.MessageTypeEnum.Ping:
                        switch (message.MessageAction)
                        {
                            case "Ping":
                                // Each rig value is only overwritten when its item is valid, so a
                                // ping that leaves a field out keeps the previous value.
                                GalvoTra.Shared.TCPMessageItem valFrequency = message.Items.GetByKey("Frequency");
                                if (valFrequency.Valid)
                                    StorageFile.Frequency = valFrequency.ValueDecimal;
                                GalvoTra.Shared.TCPMessageItem valBand = message.Items.GetByKey("Band");
                                if (valBand.Valid)
                                    StorageFile.Band = valBand.ValueString;
                                GalvoTra.Shared.TCPMessageItem valMode = message.Items.GetByKey("Mode");
                                if (valMode.Valid)
                                    StorageFile.Mode = valMode.ValueString;
                                GalvoTra.Shared.TCPMessageItem valModeForLog = message.Items.GetByKey("ModeForLog");
                                if (valModeForLog.Valid)
                                    StorageFile.ModeForLog = valModeForLog.ValueString;
                                GalvoTra.Shared.TCPMessageItem valCatConnected = message.Items.GetByKey("CatConnected");
                                if (valCatConnected.Valid)
                                    StorageFile.CatConnected = valCatConnected.ValueBoolean;

                                // This is raised once, after all the fields are stored, so
                                // listeners see a consistent set of rig values.
                                StorageFile.RigInformationUpdated();
                                break;
                            case "UpdateQso":
                                GalvoTra.Shared.TCPMessageItem valCallsignUpdate = message.Items.GetByKey("Callsign");
                                if (valCallsignUpdate.Valid)
                                    StorageFile.SelectedCallsign = valCallsignUpdate.ValueString;

                                GalvoTra.Shared.TCPMessageItem valFrequencyUpdate = message.Items.GetByKey("Frequency");
                                if (valFrequencyUpdate.Valid)
                                    StorageFile.Frequency = valFrequencyUpdate.ValueDecimal;

                                // The check reads the stored callsign, not the one in this
                                // message. An update without a callsign still raises the event if
                                // a callsign was selected earlier.
                                if (!string.IsNullOrEmpty(StorageFile.SelectedCallsign))
                                    StorageFile.QsoInformationUpdated();
                                break;
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.ClientDisconnect:
                        if (message.MessageAction == "Disconnect")
                            StorageFile.CallShutdownEvent();
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.Rotator:
                        switch (message.MessageAction)
                        {
                            case "Frequency":
                                // Unlike the ping branch, rotator items are used without checking
                                // Valid, so a missing item passes whatever value it holds.
                                TCPManagement.SendFrequency(message.Items.GetByKey("Frequency").ValueDecimal);
                                break;
                            case "AzimuthToStation":
                                // Casting to int drops the fractional part of the azimuth, so
                                // 123.7 becomes 123.
                                TCPManagement.SendRotatorMessage((int)message.Items.GetByKey("Azimuth").ValueDecimal, message.Items.GetByKey("Callsign").ValueString, message.Items.GetByKey("Frequency").ValueDecimal);
                                break;
                            case "StopRotator":
                                TCPManagement.StopRotator();
                                break;
                            case "ParkRotator":
                                TCPManagement.ParkAntenna();
                                break;
                        }
                        break;
                    // Email and push have their own try blocks, so a malformed item is logged here
                    // and nothing is queued.
                    case GalvoTra.Shared.MessageTypeEnum.Email:
                        try
                        {
                            EmailQueue email = new EmailQueue();
                            email.Header = message.Items.GetByKey("Header").ValueString;
                            email.Body = message.Items.GetByKey("Body").ValueString;
                            // Addresses are split on commas with no trimming and no removal of
                            // empty entries. "a@x, b@y" gives "a@x" and " b@y".
                            email.Addresses = message.Items.GetByKey("Addresses").ValueString.Split(',').ToList();
                            StorageFile.EmailList.Add(email);
                        }
                        catch (Exception ex)
                        {
                            LogWriter.Write(ex);
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.Push:
                        if (message.MessageAction == "Spot")
                        {
                            try
                            {
                                PushQueue push = new PushQueue();
                                push.Header = message.Items.GetByKey("Header").ValueString;
                                push.Body = message.Items.GetByKey("Body").ValueString;
                                // Enum.Parse is case-sensitive and throws when the name does not
                                // match a Priority member, which leaves the push unqueued.
                                push.NotificationPriority = (Priority)Enum.Parse(typeof(Priority), message.Items.GetByKey("Priority").ValueString);
                                push.NotificationType = NotificationManagement.SpotNotificationType;
                                StorageFile.PushList.Add(push);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.Write(ex);
                            }
                        }
                        break;
                    case GalvoTra.Shared.MessageTypeEnum.ServerShutdown:
                        // This fires for every ServerShutdown message whatever its action, while
                        // ClientDisconnect acts only on "Disconnect".
                        StorageFile.CallShutdownApplicationEvent();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
        #endregion
    }
}
