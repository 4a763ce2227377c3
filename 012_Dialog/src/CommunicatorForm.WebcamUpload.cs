/*
 * Turns HRDLog-style XML messages into ADIF or band-activity TCP messages for TCPClientManager,
 * and drives a webcam that uploads a JPEG frame to the HRDLog webcam URL on a timer.
 * RefreshDeviceList fills the device combo box, and OnDeviceSelectionChanged sets selectedDevice,
 * which every capture method reads. StartCapture checks the stored credentials, starts the preview
 * and hooks OnUploadTimerTick to uploadTimer, and StopCapture undoes that. Each upload stops
 * uploadTimer, times the HTTP POST with uploadStopwatch, and restarts the timer with an interval
 * of 30 s times the clamped upload duration in seconds. The clamp of 1–6 s gives intervals of
 * 30–180 s.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Properties;
using Log4OmCommunicator.Storage;
using Log4OmCommunicator.TCPClient;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Shared;
using WebCamLib;

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    /// <summary>
    /// Forwards an FT8 XML message as a TCP message
    /// </summary>
    private void HandleIncomingXml(string tcpMessage)
    {
        // The three marker checks below are independent, so a message that contains several
        // markers is handled by each matching branch. A return or an exception in an earlier
        // branch skips the later ones.
        try
        {
            if (string.IsNullOrEmpty(tcpMessage))
            {
                return;
            }

            LogWriter.Write("Inserting HRDLog FT8 Message from " + tcpMessage, LogWriter.Log4OmLogLevel.Info);

            QSO theQso;
            XmlNode theQsoNode;
            QSO theQso2;
            XmlNode theQso2Node;
            string theNodeName;
            string theAdifString;
            XmlNode theQso3Node;
            string theAdif2String;
            int theInt;

            // Both add and modify records become an AddQso message. Only the name of the XML node
            // that is read changes.
            if (tcpMessage.Contains("qso_add") || tcpMessage.Contains("qso_modify"))
            {
                LogWriter.Write("HRDLog Standard insertion from TCP", LogWriter.Log4OmLogLevel.Debug);

                var theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(tcpMessage);
                var theRootNode = theXmlDoc.DocumentElement;

                theNodeName = string.Empty;
                if (tcpMessage.Contains("qso_add"))
                {
                    theNodeName = "qso_add_record";
                }
                else
                    theNodeName = "qso_modify_record";

                theQsoNode = Functions.GetXmlNode(theRootNode, theNodeName);
                theQso = new QSO();
                theQso.Action = QsoAction.Insert;
                theQso.Dirty = true;
                theQso.ContestId = Functions.GetXMLKey(theQsoNode, "contest_name");
                DateTime theTime = DateTime.MinValue;
                // The timestamp must be exactly 14 digits. The first eight become QsoDate and the
                // last six become TimeOn. Any other form drops the message without sending
                // anything.
                if (!DateTime.TryParseExact(Functions.GetXMLKey(theQsoNode, "qso_date"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out theTime))
                {
                    return;
                }
                theQso.QsoDate = theTime.ToString("yyyyMMdd");
                theQso.TimeOn = theTime.ToString("HHmmss");
                theQso.StationCallsign = Functions.GetXMLKey(theQsoNode, "my_callsign");
                theQso.Mode = Functions.GetXMLKey(theQsoNode, "application");
                int theIntRx;
                // Integer division by 100 truncates. For example, rxfreq 1407400 becomes "14074".
                // A value that is not an integer, such as "14074.5", fails TryParse and leaves
                // FreqRx unset.
                if (int.TryParse(Functions.GetXMLKey(theQsoNode, "rxfreq"), out theIntRx))
                {
                    theQso.FreqRx = (theIntRx / 100).ToString();
                }
                int theIntRxFreq;
                // txfreq is handled the same way and fills Freq, the transmit frequency field.
                if (int.TryParse(Functions.GetXMLKey(theQsoNode, "txfreq"), out theIntRxFreq))
                {
                    theQso.Freq = (theIntRxFreq / 100).ToString();
                }
                theQso.TheOperator = Functions.GetXMLKey(theQsoNode, "operator");
                theQso.Call = Functions.GetXMLKey(theQsoNode, "callsign");
                theQso.RstSent = Functions.GetXMLKey(theQsoNode, "rst_sent");
                theQso.RstRcvd = Functions.GetXMLKey(theQsoNode, "rst_rcvd");
                theQso.Gridsquare = Functions.GetXMLKey(theQsoNode, "grid");
                theQso.Comment = Functions.GetXMLKey(theQsoNode, "comment");

                decimal theRxPwr;
                // The parse uses the current culture, so the decimal separator depends on the
                // machine's regional settings. Unparseable power leaves TxPwrDecimal unset.
                if (decimal.TryParse(Functions.GetXMLKey(theQsoNode, "tx_pwr"), out theRxPwr))
                {
                    theQso.TxPwrDecimal = theRxPwr;
                }

                // Every QSO from this branch is flagged as a contest QSO, whatever contest_name
                // contains.
                theQso.Contest = true;
                // The raw exchange text is always kept. Srx is set only when that text is numeric,
                // and the Stx lines below follow the same rule.
                theQso.SrxString = Functions.GetXMLKey(theQsoNode, "SRX_String");
                if (Functions.IsNumeric(Functions.GetXMLKey(theQsoNode, "SRX_String")))
                {
                    theQso.Srx = Functions.GetXMLKey(theQsoNode, "SRX_String");
                }

                theQso.StxString = Functions.GetXMLKey(theQsoNode, "STX_String");
                if (Functions.IsNumeric(Functions.GetXMLKey(theQsoNode, "STX_String")))
                {
                    theQso.Stx = Functions.GetXMLKey(theQsoNode, "STX_String");
                }

                // The QSO is written as ADIF 2.x text, then wrapped by WithAdifHeader before it
                // goes into the ADIF_STRING item.
                theAdifString = new AdifManagement().WriteToADIF(theQso, true, AdifManagement.AdifVersion.Version2x, false);

                var theTcpSend = new TCPMessage();
                theTcpSend.MessageType = MessageTypeEnum.QsoMessage;
                theTcpSend.MessageAction = MessageActionCatalog.AddQso;
                theTcpSend.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(theAdifString)));
                theTcpSend.Items.Add(new TCPMessageItem("SOURCE", "FT8"));
                TCPClientManager.SendMessage(theTcpSend);
            }

            // A logged record carries only the date, the time and the callsign. It is sent as a
            // RandomMessage with a TransMode item rather than the SOURCE item used for adds.
            if (tcpMessage.Contains("qso_logged"))
            {
                LogWriter.Write("HRDLog Logged QSO insertion from TCP", LogWriter.Log4OmLogLevel.Debug);

                var theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(tcpMessage);
                theQso2Node = Functions.GetXmlNode(theXmlDoc.DocumentElement, "qso_logged_record");
                theQso2 = new QSO();
                theQso2.Action = QsoAction.Insert;
                theQso2.Dirty = true;
                DateTime theTime = DateTime.MinValue;
                // A bad timestamp here also returns early, which skips the band-activity branch
                // for the same message.
                if (!DateTime.TryParseExact(Functions.GetXMLKey(theQso2Node, "qso_date"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out theTime))
                {
                    return;
                }
                theQso2.QsoDate = theTime.ToString("yyyyMMdd");
                theQso2.TimeOn = theTime.ToString("HHmmss");
                theQso2.Call = Functions.GetXMLKey(theQso2Node, "callsign");
                theAdif2String = new AdifManagement().WriteToADIF(theQso2, true, AdifManagement.AdifVersion.Version2x, false);

                var theTcpSend = new TCPMessage();
                theTcpSend.MessageType = MessageTypeEnum.QsoMessage;
                theTcpSend.MessageAction = MessageActionCatalog.RandomMessage;
                theTcpSend.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(theAdif2String)));
                theTcpSend.Items.Add(new TCPMessageItem("TransMode", "FT8"));
                TCPClientManager.SendMessage(theTcpSend);
            }

            if (tcpMessage.Contains("update_decode"))
            {
                LogWriter.Write("HRDLog band activity message", LogWriter.Log4OmLogLevel.Info);

                var theXmlDoc = new XmlDocument();
                theXmlDoc.LoadXml(tcpMessage);
                theQso3Node = Functions.GetXmlNode(theXmlDoc.DocumentElement, "decode");

                var theTcpSend = new TCPMessage();
                theTcpSend.MessageType = MessageTypeEnum.QsoMessage;
                theTcpSend.MessageAction = MessageActionCatalog.DisplayBandScopeData;

                // The division happens in int before the decimal cast, so the fraction is lost.
                // For example, 1407450 becomes 14074. A frequency that does not parse adds no
                // item.
                if (int.TryParse(Functions.GetXMLKey(theQso3Node, "freq_rx_mhz"), out theInt)) theTcpSend.Items.Add(new TCPMessageItem("RxFreqMHz", (decimal)(theInt / 100)));
                if (int.TryParse(Functions.GetXMLKey(theQso3Node, "freq_mhz"), out theInt)) theTcpSend.Items.Add(new TCPMessageItem("FreqMHz", (decimal)(theInt / 100)));

                theTcpSend.Items.Add(new TCPMessageItem("BandScopeData", Functions.GetXMLKey(theQso3Node, "message")));
                theTcpSend.Items.Add(new TCPMessageItem("BandScopeOpName", Functions.GetXMLKey(theQso3Node, "n_r")));
                theTcpSend.Items.Add(new TCPMessageItem("TransMode", "FT8"));

                TCPClientManager.SendMessage(theTcpSend);
            }
        }
        catch (Exception ex)
        {
            // A malformed XML string makes LoadXml throw and ends up here, so nothing more is sent
            // for that message.
            LogWriter.Write("Error sending TCP message color highlighting entry", ex);
        }
    }

    /// <summary>
    /// Enumerate the installed cameras. 
    /// </summary>
    private void RefreshDeviceList()
    {
        // The current device is stopped before the list is rebuilt, so it no longer feeds frames.
        // selectedDevice still refers to it until a new selection is made.
        try
        {
            // disable sending frames
            if (selectedDevice != null)
                selectedDevice.Stop();

            // get devices
            devices = DeviceManager.GetAllDevices();

            deviceComboBox.Items.Clear();

            // add the video inputs to combo box
            foreach (var device in devices)
                deviceComboBox.Items.Add(device);

            // When no device is found, nothing is selected and selectedDevice keeps its earlier
            // value.
            if (devices.Count() > 0)
                // select the first one
                deviceComboBox.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    private void OnDeviceSelectionChanged(object sender, EventArgs e)
    {
        try
        {
            // The exact type check means a combo item of any other type, including a subclass of
            // Device, leaves selectedDevice unchanged.
            if (deviceComboBox.SelectedItem != null && deviceComboBox.SelectedItem.GetType() == typeof(Device))
            {
                selectedDevice = (Device)deviceComboBox.SelectedItem;
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
            selectedDevice = null;
        }
    }

    private void OnRefreshButtonClick(object sender, EventArgs e)
    {
        RefreshDeviceList();
    }

    private void OnStartButtonClick(object sender, EventArgs e)
    {
        // StartCapture rethrows its errors, also a missing user or upload code. Any failure here
        // uploads nothing and puts the buttons and text boxes back into the stopped state.
        try
        {
            // connect to the selected device
            StartCapture();
            // Upload One Time
            CaptureAndUploadFrame();
        }
        catch
        {
            // StopCapture rethrows its own errors, so a failure while stopping escapes this
            // handler.
            StopCapture();
        }
    }

    private void OnStopButtonClick(object sender, EventArgs e)
    {
        try
        {
            StopCapture();
        }
        finally
        {
            // The log line is written even when StopCapture throws.
            LogWriter.Write("Stopped HRDLog Webcam Update", LogWriter.Log4OmLogLevel.Debug);
        }
    }

    private void OnUploadTimerTick(object sender, EventArgs e)
    {
        CaptureAndUploadFrame();
    }

    private void CaptureAndUploadFrame()
    {
        // With no device the method returns before touching the timer. The timer keeps running at
        // its current interval and tries again on the next tick.
        if (selectedDevice == null)
            return;

        try
        {
            // Stopping the timer first keeps a slow upload from overlapping the next tick. The
            // finally block below restarts the timer on every path past this point.
            uploadTimer.Stop();

            // Save
            selectedDevice.SaveDIB(Constants.Log4OMCommunicatorFolder + "webimage.jpg");

            // Load
            Image theTempImage = Image.FromFile(Constants.Log4OMCommunicatorFolder + "webimage.jpg");

            // The frame goes through a temporary file, then is re-encoded as JPEG into memory. The
            // image is disposed before File.Delete because Image.FromFile keeps the file open
            // while the image is alive.
            var theTempStream = new MemoryStream();
            theTempImage.Save(theTempStream, System.Drawing.Imaging.ImageFormat.Jpeg);

            var sendBytes = theTempStream.ToArray();

            theTempImage.Dispose();
            File.Delete(Constants.Log4OMCommunicatorFolder + "webimage.jpg");


            // Timeout covers the connection and the wait for the response. ReadWriteTimeout covers
            // the stream reads and writes.
            System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)WebRequest.Create(Settings.Default.HRDWebcamUploadURL);
            webRequest.Timeout = 5000; //5 Seconds is enough to connect
            webRequest.ReadWriteTimeout = 20000; //Set 20-Second Timeout for Read/Write
            // Our method is post, otherwise the buffer (postvars) would be useless
            webRequest.Method = "POST";
            // We use form contentType, for the postvars.
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.UserAgent = "Log4OM";

            //The postvars
            string postVars = "user_callsign=" + WebUtility.UrlEncode(StorageFile.TheProgramConfig.HrdLogUser);
            // Each value is URL-encoded, and the base64 image is encoded too because its '+', '/'
            // and '=' characters would otherwise break the form fields.
            postVars += "&user_key=" + WebUtility.UrlEncode(StorageFile.TheProgramConfig.HrdLogUploadCode);
            postVars += "&cmd=WEBCAM";
            postVars += "&bin=" + WebUtility.UrlEncode(Convert.ToBase64String(sendBytes));

            // The length of the buffer (postvars) is used as contentlength.
            webRequest.ContentLength = postVars.Length;

            // The stopwatch measures the body write and the wait for the response headers, not the
            // frame capture.
            uploadStopwatch.Restart();

            // We open a stream for writing the postvars
            var requestWriter = new StreamWriter(webRequest.GetRequestStream(), Encoding.ASCII);
            // Write the values, to the request
            requestWriter.Write(postVars);
            requestWriter.Close();

            // GetResponse throws on a timeout or an HTTP error status, so that skips the duration
            // update and keeps the previous uploadDurationSeconds for the next interval.
            StreamReader responseReader = new StreamReader(((System.Net.HttpWebResponse)webRequest.GetResponse()).GetResponseStream());

            try
            {
                uploadStopwatch.Stop();
                // The duration is clamped to 1–6 s. For example, a 2.5 s upload gives 2.5 and a
                // later interval of 75000 ms, while a 9 s upload is capped at 6 for 180000 ms.
                uploadDurationSeconds = uploadStopwatch.ElapsedMilliseconds / 1000d;
                if (uploadDurationSeconds < 1d)
                    uploadDurationSeconds = 1d;
                if (uploadDurationSeconds > 6d)
                    uploadDurationSeconds = 6d;
            }
            catch
            {
                uploadDurationSeconds = 1;
            }

            var result = responseReader.ReadToEnd();
            responseReader.Close();

            // A response containing the QSL_FILE tag counts as success. Any other reply is logged
            // at Trace level with its full body.
            if (result.Contains("<QSL_FILE>"))
            {
                LogWriter.Write("HRDLog Webcam Image Uploaded, next in " + ((int)(30 * uploadDurationSeconds)) + " seconds", LogWriter.Log4OmLogLevel.Debug);
            }
            else
            {
                LogWriter.Write("HRDLog Image Uploaded but no valid answer returned, next in " + ((int)(30 * uploadDurationSeconds)) + " seconds. Answer: " + result, LogWriter.Log4OmLogLevel.Trace);
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write("Upload image to HRD failed.", ex);
        }
        finally
        {
            try
            {
                // The interval scales with the last measured upload time, so slower connections
                // upload less often. The catch falls back to a fixed 30 s.
                uploadTimer.Interval = (int)(30000 * uploadDurationSeconds);
            }
            catch
            {
                uploadTimer.Interval = 30000;
            }
            finally
            {
                uploadTimer.Start();
            }
        }
    }

    /// <summary>
    /// Starts the webcam preview and the periodic upload
    /// </summary>
    private void StartCapture()
    {
        try
        {
            // The trimmed text is stored in the program config before validation, so it is saved
            // even when the start fails.
            StorageFile.TheProgramConfig.HrdLogUser = hrdLogUserBox.Text.Trim();
            StorageFile.TheProgramConfig.HrdLogUploadCode = hrdLogUploadCodeBox.Text.Trim();

            var theFieldsArePopulated = !string.IsNullOrEmpty(StorageFile.TheProgramConfig.HrdLogUser) && !string.IsNullOrEmpty(StorageFile.TheProgramConfig.HrdLogUploadCode);

            if (!theFieldsArePopulated)
            {
                LogWriter.Write("Please set user name and Upload code in the settings first", LogWriter.Log4OmLogLevel.Debug);
                // This exception is caught and logged just below, then rethrown to the caller,
                // which runs StopCapture.
                throw new InvalidOperationException("No user name or upload code");
            }

            if (selectedDevice != null)
                selectedDevice.ShowWindow(pictureBox2);

            uploadTimer.Interval = 30000;
            // Each start adds one Tick subscription and each StopCapture removes one.
            // OnUploadTimerTick runs once per tick as long as starts and stops alternate.
            uploadTimer.Tick += OnUploadTimerTick;
            uploadTimer.Start();

            LogWriter.Write("HRDLog Webcam Update Started", LogWriter.Log4OmLogLevel.Debug);
        }
        catch (Exception ex)
        {
            LogWriter.Write("Did not start HRDLog Upload", ex);
            throw;
        }
        finally
        {
            // These lines run even when the start fails, which locks the controls. The caller's
            // StopCapture is what unlocks them again.
            startButton2.Enabled = false;
            stopButton.Enabled = true;
            settingsButton.Enabled = false;
            hrdLogUploadCodeBox.ReadOnly = true;
            hrdLogUserBox.ReadOnly = true;
        }
    }

    /// <summary>
    /// Turns the webcam upload off
    /// </summary>
    private void StopCapture()
    {
        try
        {
            uploadTimer.Stop();
            // Removing the handler as well as stopping the timer matters because
            // CaptureAndUploadFrame restarts uploadTimer in its finally block.
            uploadTimer.Tick -= OnUploadTimerTick;
            if (selectedDevice != null)
                selectedDevice.Stop();
        }
        catch (Exception ex)
        {
            LogWriter.Write("Error stopping HRDLog QSO Upload", ex);
            throw;
        }
        finally
        {
            // The stopped-state controls are restored even when stopping throws.
            stopButton.Enabled = false;
            startButton2.Enabled = true;
            settingsButton.Enabled = true;
            hrdLogUploadCodeBox.ReadOnly = false;
            hrdLogUserBox.ReadOnly = false;
        }
    }
}
