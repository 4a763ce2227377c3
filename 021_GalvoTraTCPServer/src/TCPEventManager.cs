/*
 * Bridges the TCP server and the rest of the application in both directions. Inbound,
 * DecodeMessage routes a TCPMessage by its type and then its action string: rig updates raise
 * TxEvent or CatInformationUpdatedEvent, and QSO messages go through AddQSO or DelQSO, which parse
 * the ADIF text and raise AddQsoEvent or DelQsoEvent once per accepted record. Outbound, each
 * remaining method builds a TCPMessage with a type, an action and keyed items, then hands it to
 * TCPServer.SendMessage, but only while Storage.TCPRunning is set. Every public method catches and
 * logs its own exceptions, so callers never see a failure. Storage supplies the shared flags, the
 * user configuration and the band plan that several paths read.
 */
namespace GalvoTra.TCPServer
{
    using System;

    using GalvoTra.BE;
    using GalvoTra.BL;
    using GalvoTra.Common;
    using GalvoTra.Shared;
    using GalvoTra.Storage;

    public static class TCPEventManager
    {
        /// <summary>
        /// Raised with the TX_ENABLED value of an inbound CAT_INFO_UPDATE, passed through exactly
        /// as the peer sent it.
        /// </summary>
        public delegate void TxEventHandler(bool tx);

        /// <summary>
        /// AddQsoHandler and DelQsoHandler receive one parsed QSO per call, so one ADIF string
        /// holding several records raises the event several times.
        /// </summary>
        public delegate void AddQsoHandler(QSO qso);

        public delegate void DelQsoHandler(QSO qso);

        public delegate void CATInformationUpdatedHandler(RadioInformation radioInformation);

        /// <summary>
        /// These events are static, so a subscriber stays attached for the life of the process
        /// until it is removed, and handlers run synchronously on the thread that called
        /// DecodeMessage, AddQSO or DelQSO.
        /// </summary>
        public static event TxEventHandler TxEvent;

        public static event AddQsoHandler AddQsoEvent;

        public static event DelQsoHandler DelQsoEvent;

        public static event CATInformationUpdatedHandler CatInformationUpdatedEvent;

        /// <summary>
        /// Dispatches on MessageType first and then on MessageAction. Any type or action not
        /// matched below is dropped without a log entry beyond the debug line. Exceptions thrown by
        /// item lookups or by event handlers are caught at the bottom and logged, not rethrown.
        /// </summary>
        public static void DecodeMessage(TCPMessage message)
        {
            try
            {
                LogWriter.Write("DECODING ... " + message.ToString(), LogWriter.Log4OmLogLevel.Debug);
                
                switch (message.MessageType)
                {
                    // Control Message
                    case MessageTypeEnum.RigStatusMessage:
                        switch (message.MessageAction)
                        {
                            case "CAT_INFO_UPDATE":
                                // The flag is forwarded only when the item is present and valid
                                // and CAT is currently running; otherwise the message has no
                                // effect.
                                var txProp = message.Items.GetByKey("TX_ENABLED");
                                if (txProp.Valid && Storage.CATRunning)
                                {
                                    TxEvent(txProp.ValueBoolean);
                                }

                                break;

                            case "RIG_INFO_UPDATE":

                                // Rig data pushed by a peer is accepted only when the user has
                                // chosen external CAT software; with any other CAT choice the
                                // message is ignored.
                                if (Storage.TheUserConfiguration.SelectedCat == CatSoftwareEnum.External)
                                {
                                    // The peer's values are mapped to a fixed split layout:
                                    // receive on VFO A from VFO_RX_FREQUENCY and transmit on VFO B
                                    // from VFO_TX_FREQUENCY. Mode and ModeForLog are both taken
                                    // from the same MODE item through Mode.RadioModeName.
                                    var radioInformation = new RadioInformation();
                                    radioInformation.Mode = new Mode(message.Items.GetByKey("MODE").ValueString).RadioModeName;
                                    radioInformation.ModeForLog = new Mode(message.Items.GetByKey("MODE").ValueString).RadioModeName;
                                    radioInformation.RxVfo = RadioInformation.VFO.VfoA;
                                    radioInformation.VfoA = message.Items.GetByKey("VFO_RX_FREQUENCY").ValueDecimal;
                                    radioInformation.TxVfo = RadioInformation.VFO.VfoB;
                                    radioInformation.VfoB = message.Items.GetByKey("VFO_TX_FREQUENCY").ValueDecimal;

                                    // The null-conditional call means nothing happens when no
                                    // handler is attached.
                                    CatInformationUpdatedEvent?.Invoke(radioInformation);
                                }

                                break;
                        }

                        break;

                    // QSO Message
                    case MessageTypeEnum.QsoMessage:
                        switch (message.MessageAction)
                        {
                            case "ADD_ADIF":
                                var adif = message.Items.GetByKey("ADIF_STRING");
                                var source = message.Items.GetByKey("SOURCE");
                                // An empty or missing ADIF string leaves DecodeMessage through
                                // return rather than break, so nothing is parsed and nothing is
                                // logged for it.
                                if (string.IsNullOrEmpty(adif.ValueString)) { return; }

                                // The bool result is discarded here because AddQSO has already
                                // logged any parse failure.
                                AddQSO(adif.ValueString, source.ValueString);

                                break;

                            case "DEL_ADIF":
                                var adifForDel = message.Items.GetByKey("ADIF_STRING");
                                var sourceForDel = message.Items.GetByKey("SOURCE");
                                // Same early exit as ADD_ADIF: an empty ADIF string means no
                                // delete is attempted.
                                if (string.IsNullOrEmpty(adifForDel.ValueString)) { return; }

                                DelQSO(adifForDel.ValueString, sourceForDel.ValueString);

                                break;
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Sends the full rig state as a CAT_INFO_UPDATE. If the TCP server is not running, it
        /// writes a debug line and sends nothing.
        /// </summary>
        public static void UpdatedRigInformation(RadioInformation radioInformation)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Updated Rig Information not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }
            
            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RigStatusMessage;
                message.MessageAction = "CAT_INFO_UPDATE";

                message.Items.Add(new TCPMessageItem("VFO_TX_FREQUENCY", radioInformation.GetTxFreq()));
                message.Items.Add(new TCPMessageItem("VFO_RX_FREQUENCY", radioInformation.GetRxFreq()));
                // The band is looked up from the RX frequency, whichever VFO holds it.
                message.Items.Add(new TCPMessageItem("BAND", Storage.TheBandPlan.GetBand(radioInformation.GetRxFreq())));
                message.Items.Add(new TCPMessageItem("MODE", radioInformation.Mode));
                message.Items.Add(new TCPMessageItem("MODE_FOR_LOG", radioInformation.ModeForLog));
                // The current Storage.CATRunning flag travels with the frequencies, so a receiver
                // also learns whether CAT is live.
                message.Items.Add(new TCPMessageItem("CAT_RUNNING", Storage.CATRunning));

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Tells peers which station and receive frequency the user is working on, using a
        /// QSO_INFO_UPDATE action under the rig status type.
        /// </summary>
        public static void UpdatedQsoInformation(string call, decimal frequency)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Updated QSO Information not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RigStatusMessage;
                message.MessageAction = "QSO_INFO_UPDATE";

                // The call is sent in upper case with surrounding spaces removed. A null call
                // throws inside the try, which is logged, and no message is sent.
                message.Items.Add(new TCPMessageItem("DX_CALL", call.ToUpper().Trim()));
                message.Items.Add(new TCPMessageItem("VFO_RX_FREQUENCY", frequency));

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Uses the same CAT_INFO_UPDATE action as UpdatedRigInformation but carries only
        /// CAT_RUNNING, so such a message may hold either the full item set or just this one item.
        /// </summary>
        public static void CatConnected(bool status)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Updated CAT Status not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RigStatusMessage;
                message.MessageAction = "CAT_INFO_UPDATE";

                message.Items.Add(new TCPMessageItem("CAT_RUNNING", status));

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Sends a CLOSE_CONNECTION control message with no items.
        /// </summary>
        public static void ShutdownCommunicator()
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Shutdown not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.CommunicatorControl;
                message.MessageAction = "CLOSE_CONNECTION";

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Asks a rotator peer to point at a DX station. The azimuth, the call and the receive
        /// frequency go as three items.
        /// </summary>
        public static void RotateBeam(int azimuth, string call, decimal freq)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Rotate beam not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RotatorMessage;
                message.MessageAction = "POINT_TO_DX";

                // The int azimuth is widened to decimal, so 270 is sent as 270m. The call is sent
                // as given, without the upper-casing and trimming done in UpdatedQsoInformation.
                message.Items.Add(new TCPMessageItem("AZIMUTH", Convert.ToDecimal(azimuth)));
                message.Items.Add(new TCPMessageItem("DX_CALL", call));
                message.Items.Add(new TCPMessageItem("VFO_RX_FREQUENCY", freq));

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// PARK, like STOP below, is a bare rotator command with no items.
        /// </summary>
        public static void ParkBeam()
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Park beam not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RotatorMessage;
                message.MessageAction = "PARK";

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// The action name is the same string as its single item key, VFO_RX_FREQUENCY, under the
        /// rotator message type.
        /// </summary>
        public static void SendFrequency(decimal freq)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Send frequency to Rotator not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RotatorMessage;
                message.MessageAction = "VFO_RX_FREQUENCY";

                message.Items.Add(new TCPMessageItem("VFO_RX_FREQUENCY", freq));

                TCPServer.SendMessage(message);
                
                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Sends a STOP rotator command with no items.
        /// </summary>
        public static void StopBeam()
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Stop beam not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.RotatorMessage;
                message.MessageAction = "STOP";

                TCPServer.SendMessage(message);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Joins the recipients into one semicolon-separated item and sends it with the subject and
        /// body. The actual delivery is left to the receiving peer.
        /// </summary>
        public static void SendEmail(System.Collections.Generic.List<string> addressList, string subject, string body)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Send email not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            // The address list is declared before the try so that the catch can include whatever
            // was joined so far in its error log.
            var addAddresses = string.Empty;

            try
            {
                // Each address is followed by a separator, so the list [first, second] becomes
                // "first;second;" before the trim below.
                foreach (string address in addressList)
                {
                    addAddresses = addAddresses + address + ";";
                }

                // The trailing separator is removed, giving "first;second". An empty list leaves
                // an empty string, which is sent as is. A null list throws in the foreach and
                // lands in the catch.
                if (addAddresses.EndsWith(";"))
                {
                    addAddresses = addAddresses.Remove(addAddresses.Length - 1);
                }

                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.EmailMessage;
                message.MessageAction = "SEND_EMAIL";

                message.Items.Add(new TCPMessageItem("EMAIL_ADDRESS_LIST", addAddresses));
                message.Items.Add(new TCPMessageItem("EMAIL_SUBJECT", subject));
                message.Items.Add(new TCPMessageItem("EMAIL_BODY", body));

                TCPServer.SendMessage(message);

                // The success line is written only after SendMessage returns without throwing; it
                // does not confirm delivery by the peer.
                LogWriter.Write("==> Email notification sent OK. To: [" + addAddresses + "], Subject: [" + subject + "], Body: [" + body, LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("==> Email notification sent with ERROR. To: [" + addAddresses + "], Subject: [" + subject + "], Body: [" + body, ex);
            }
        }

        /// <summary>
        /// Unlike the fixed actions elsewhere, the caller chooses the action string. The subject
        /// and body reuse the EMAIL_SUBJECT and EMAIL_BODY keys.
        /// </summary>
        public static void SendPush(string subject, string body, string messageAction, NotificationPriority priority)
        {
            if (!Storage.TCPRunning)
            {
                LogWriter.Write("==> Send push not performed in TCP Server because it is not Running.", LogWriter.Log4OmLogLevel.Debug);
                return;
            }

            try
            {
                var message = new TCPMessage();
                message.MessageType = MessageTypeEnum.PushMessage;
                message.MessageAction = messageAction;

                message.Items.Add(new TCPMessageItem("EMAIL_SUBJECT", subject));
                message.Items.Add(new TCPMessageItem("EMAIL_BODY", body));
                // The priority is sent as the enum member's name text, not as its numeric value.
                message.Items.Add(new TCPMessageItem("NOTIFICATION_PRIORITY", priority.ToString()));

                TCPServer.SendMessage(message);

                LogWriter.Write("==> UI-Request notification sent OK. Subject: [" + subject + "], Body: [" + body, LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("==> UI-Request notification sent with ERROR. Subject: [" + subject + "], Body: [" + body, ex);
            }
        }

        /// <summary>
        /// Parses the ADIF text and raises AddQsoEvent for each record that has no error flag and
        /// has a call. It returns false only when an exception escapes parsing or a handler;
        /// rejected records still give true.
        /// </summary>
        public static bool AddQSO(string adif, string source)
        {
            try
            {
                var adifManagement = new AdifManagement();

                // The user's enrich setting is passed as both the first and third ImportAdif
                // flags, while the second is always false.
                bool includeQSOEnrich = Storage.TheUserConfiguration.EnrichExternalQSOInfo;
                var adifQsos = adifManagement.ImportAdif(adif, includeQSOEnrich, false, includeQSOEnrich);

                foreach (var qso in adifQsos)
                {
                    // A record with its error flag set or an empty call is logged as rejected and
                    // skipped. The loop goes on to the next record.
                    if (!qso.IsError && !string.IsNullOrEmpty(qso.Call))
                    {
                        // With no subscriber, the QSO is logged at Fatal level and dropped, not
                        // queued.
                        if (AddQsoEvent != null)
                        {
                            LogWriter.Write("<== ADD (" + source + ") ... " + adif, LogWriter.Log4OmLogLevel.Info);

                            if (string.IsNullOrEmpty(qso.Band))
                            {
                                // A missing band is looked up from the frequency after its "." is
                                // swapped for the current culture's separator. For example,
                                // "14.074" becomes "14,074" under a comma culture, and
                                // decimal.Parse reads that as 14.074. A null or unparseable Freq
                                // throws, which ends the whole loop, so later records are skipped
                                // and the method returns false.
                                qso.Band = Storage.TheBandPlan.GetBand(decimal.Parse(qso.Freq.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
                            }

                            AddQsoEvent(qso);

                            LogWriter.Write("==> ADDED (" + source + ") QSO ... " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                        }
                        else
                        {
                            LogWriter.Write("==> ADD QSO (" + source + ") ... but TCP Server event handler is null", LogWriter.Log4OmLogLevel.Fatal);
                        }
                    }
                    else
                    {
                        LogWriter.Write("==> REJECTED ADD (" + source + ") QSO ... " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                    }
                }

                // Reaching this point means every record was handled without an exception, whether
                // it was accepted or rejected.
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("==> ERROR PARSING ADIF to add (" + source + ")", ex);
                return false;
            }
        }

        /// <summary>
        /// Mirrors AddQSO for deletion, raising DelQsoEvent once for each record that has a call
        /// and no error flag.
        /// </summary>
        public static bool DelQSO(string adif, string source)
        {
            try
            {
                var adifManagement = new AdifManagement();

                // All three ImportAdif flags are false, so deletion ignores the enrich setting. No
                // band is filled in because the record is only passed on for removal.
                var adifQsos = adifManagement.ImportAdif(adif, false, false, false);

                foreach (var qso in adifQsos)
                {
                    if (!qso.IsError && !string.IsNullOrEmpty(qso.Call))
                    {
                        if (DelQsoEvent != null)
                        {
                            LogWriter.Write("==> DELETE (" + source + ") ... " + adif, LogWriter.Log4OmLogLevel.Info);
                            DelQsoEvent?.Invoke(qso);
                            LogWriter.Write("==> DELETED (" + source + ") QSO ... " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                        }
                        else
                        {
                            LogWriter.Write("==> DELETE QSO (" + source + ") ... but TCP Server event handler is null", LogWriter.Log4OmLogLevel.Fatal);
                        }
                    }
                    else
                    {
                        LogWriter.Write("==> REJECTED DELETE (" + source + ") QSO ... " + qso.LogInformation(), LogWriter.Log4OmLogLevel.Info);
                    }
                }

                // As in AddQSO, true means no exception occurred, not that any QSO was actually
                // deleted.
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("==> ERROR PARSING ADIF to delete (" + source + ")", ex);
                return false;
            }
        }
    }
}
