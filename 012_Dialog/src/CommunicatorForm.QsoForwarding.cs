/*
 * Turns QSO data from several inputs into ADIF add-QSO messages and sends each one through
 * TCPClientManager. Two timer handlers poll a monitored ADIF file and an FlDigi log, and each
 * hands the read-and-send work to a fresh BackgroundWorker so it runs off the timer's thread. ADIF
 * text passed in directly, or routed from an incoming message, is sent synchronously on the
 * caller's thread. RouteIncomingMessage dispatches by message type, and contest XML is first
 * parsed into a QSO and written out as ADIF. Every sending method catches and logs its exceptions
 * instead of rethrowing, so one bad input loses only that QSO.
 */
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Shared;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Log4OmCommunicator.TCPClient;

public sealed partial class CommunicatorForm : ScalingSplitForm
{
    /// <summary>
    /// Handles the Tick event of the ADIF monitor timer.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void Log4OmADIFMonitorTimer_Tick(object sender, EventArgs e)
    {
        try
        {
            if (StorageFile.TheProgramConfig.AdifMonitorForImportEnabled)
            {
                // A new worker is created only when none exists or the previous one has finished,
                // so at most one import runs at a time. A tick that arrives during a busy import
                // is skipped, and the timer keeps running.
                if (adifImportWorker == null || adifImportWorker.IsBusy == false)
                {
                    adifImportWorker = new BackgroundWorker();
                    adifImportWorker.DoWork += new DoWorkEventHandler(ImportAdifFile);
                    adifImportWorker.RunWorkerAsync();
                }
            }
        }
        catch(Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    /// <summary>
    /// Runs on the worker thread. It returns silently when no monitor filename is configured.
    /// </summary>
    private void ImportAdifFile(object sender, DoWorkEventArgs e)
    {
        if (String.IsNullOrEmpty(StorageFile.TheProgramConfig.AdifMonitorForImportFilename))
        {
            return;
        }
        try
        {
            string adifLog = adifMonitorManager.ReadAdifFile();
            // A null or empty read means there is nothing new, so no message is sent.
            if(string.IsNullOrEmpty(adifLog))
            {
                return;
            }
            LogWriter.Write("NewlyRead: " + adifLog, LogWriter.Log4OmLogLevel.Debug);

            // Every sender in this class builds the same add-QSO message. Only the SOURCE
            // value tells the receiver where the ADIF came from: monitored file, FlDigi log,
            // contest data or forwarded text.
            TCPMessage txMessage = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
            txMessage.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(adifLog)));
            txMessage.Items.Add(new TCPMessageItem("SOURCE", "TxAdifToOmnirig"));
            TCPClientManager.SendMessage(txMessage);
        }
        catch (Exception ex)
        {
            LogWriter.Write("Log4OMADIFBgWorker_DoWork", ex);
        }
    }

    /// <summary>
    /// Handles the Tick event of the FlDigi timer.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void OnFlDigiPollTick(object sender, EventArgs e)
    {
        try
        {
            if (StorageFile.TheProgramConfig.FlDigiEnabled && !String.IsNullOrEmpty(StorageFile.TheProgramConfig.FlDigiAdifPath))
            {
                string currentFileName = string.Empty;

                // File.GetAttributes throws when the path does not exist. The outer catch logs
                // that, and the next tick tries again. When the path is a directory, the file name
                // is appended to it: for example, "C:\logs" and "log.adif" become
                // "C:\logs\log.adif".
                if ((File.GetAttributes(StorageFile.TheProgramConfig.FlDigiAdifPath) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    currentFileName = StorageFile.TheProgramConfig.FlDigiAdifPath + @"\" + StorageFile.TheProgramConfig.FlDigiAdifFileName;
                }
                else
                {
                    currentFileName = StorageFile.TheProgramConfig.FlDigiAdifPath;
                }
                //check if the file exists and if the last write time is at least 2 seconds old to ensure the file is fully written
                if (!File.Exists(currentFileName) || (Math.Abs(File.GetLastWriteTimeUtc(currentFileName).Subtract(DateTime.UtcNow).TotalSeconds) < 2))
                {
                    // Example: a file last written 1.5 s ago gives 1.5 < 2, so this tick is
                    // skipped and a later tick picks the file up. Because Math.Abs is used, a
                    // write time up to 2 s in the future is also treated as too fresh.
                    return;
                }
                if (flDigiImportWorker == null || flDigiImportWorker.IsBusy == false)
                {
                    try
                    {
                        // The timer is disabled before the worker starts, so no ticks arrive
                        // during an import. OnFlDigiImportCompleted turns it back on, or the catch
                        // below does if starting the worker fails. Without that re-enable, FlDigi
                        // polling would stop for good.
                        fldigiTimer.Enabled = false;

                        flDigiImportWorker = new BackgroundWorker();

                        flDigiImportWorker.DoWork += new DoWorkEventHandler(flDigiBgWorker_DoWork);
                        flDigiImportWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnFlDigiImportCompleted);

                        flDigiImportWorker.RunWorkerAsync();
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Write(ex);
                        fldigiTimer.Enabled = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    private void OnFlDigiImportCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // RunWorkerCompleted is raised whenever DoWork returns, including its early returns and
        // handled exceptions, so polling resumes after every run.
        fldigiTimer.Enabled = true;
    }

    private void flDigiBgWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        try
        {
            // Only the configured path is rechecked here. Existence and freshness of the file were
            // checked by the tick handler before the worker started.
            if (String.IsNullOrEmpty(StorageFile.TheProgramConfig.FlDigiAdifPath))
            {
                return;
            }
            string adifLog = adifMonitorManager.ReadFlDigiFile();
            if (string.IsNullOrEmpty(adifLog))
            {
                return;
            }
            LogWriter.Write("NewlyRead: " + adifLog, LogWriter.Log4OmLogLevel.Debug);
            TCPMessage txMessage = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
            txMessage.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(adifLog)));
            txMessage.Items.Add(new TCPMessageItem("SOURCE", "TxAdifToFlDigi"));
            TCPClientManager.SendMessage(txMessage);
        }
        catch (Exception ex)
        {
            LogWriter.Write("FlDigiADIFBgWorker_DoWork", ex);
        }
    }

    /// <summary>
    /// Sends caller-supplied ADIF text on the current thread with SOURCE "SendAdif". Null or empty
    /// input sends nothing.
    /// </summary>
    private void SendAdifText(string adifString)
    {
        try
        {
            if (String.IsNullOrEmpty(adifString))
            {
                return;
            }
            LogWriter.Write("CabrilloMessage: " + adifString, LogWriter.Log4OmLogLevel.Debug);
            TCPMessage txMessage = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
            txMessage.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(adifString)));
            txMessage.Items.Add(new TCPMessageItem("SOURCE", "SendAdif"));
            TCPClientManager.SendMessage(txMessage);
        }
        catch (Exception ex)
        {
            LogWriter.Write("Log4OMSendADIFMessage", ex);
        }
    }

    private void RouteIncomingMessage(string message, string messageType, string source)
    {
        try
        {
            // Any message type other than these three falls through and is ignored without
            // logging.
            switch (messageType)
            {
                case "CqData":
                    ImportQsoFromXml(message);
                    break;
                case "IncomingXml":
                    HandleIncomingXml(message);
                    break;
                case "AdifString":
                    ForwardTextMessage(message);
                    break;
            }
        }
        catch (Exception ex)
        {
            LogWriter.Write(ex);
        }
    }

    /// <summary>
    /// Parses the contactinfo element of a contest XML message into a contest QSO, converts it to
    /// ADIF and sends it with SOURCE "CqData". Malformed XML makes LoadXml throw; the catch logs it
    /// and nothing is sent.
    /// </summary>
    private void ImportQsoFromXml(string msg)
    {
        try
        {
            if (String.IsNullOrEmpty(msg))
            {
                return;
            }
            LogWriter.Write("CAT-CqDataMessage: " + msg, LogWriter.Log4OmLogLevel.Debug);
            QSO qso = new QSO();
            qso.Action = QsoAction.Insert;
            qso.Dirty = true;

            //create QSO object
            var cqDataXml = new XmlDocument();
            cqDataXml.LoadXml(msg);

            var xmlNode = Functions.GetXmlNode(cqDataXml.DocumentElement, "contactinfo");
            qso.Call = Functions.GetXMLKey(xmlNode, "call");
            // The timestamp holds date and time ("2026-12-14 08:30:00"): the date is stored as
            // yyyyMMdd, TimeOn and TimeOff as its HHmm with the current UTC seconds appended. The
            // same seconds are used for both, so the contact has zero length.
            DateTime timestamp = GalvoTra.Common.Functions.ConvertDateTime(Functions.GetXMLKey(xmlNode, "timestamp"));
            qso.QsoDate = timestamp.ToString("yyyyMMdd");
            qso.TimeOn = timestamp.ToString("HHmm") + DateTime.UtcNow.ToString("ss");
            qso.TimeOff = timestamp.ToString("HHmm") + DateTime.UtcNow.ToString("ss");
            // Band is set only when the received band text is a key in QarTestBands. Otherwise
            // Band keeps its QSO default, while Freq on the next step still receives the raw band
            // text.
            if (StorageFile.QarTestBands.TryGetValue(Functions.GetXMLKey(xmlNode, "band"), out string qarTestBand))
            {
                qso.Band = qarTestBand;
            }
            qso.Freq = Functions.GetXMLKey(xmlNode, "band");
            qso.Mode = Functions.GetXMLKey(xmlNode, "mode");
            // The received RST is read from "rsttx" and the sent RST from "rstrx", as the serials
            // below.
            qso.RstRcvd = Functions.GetXMLKey(xmlNode, "rsttx");
            qso.RstSent = Functions.GetXMLKey(xmlNode, "rstrx");
            qso.Contest = true;
            qso.SrxString = Functions.GetXMLKey(xmlNode, "serialtx");
            // SrxString always gets the serial text, but Srx is filled only when IsNumeric accepts
            // it. A non-numeric exchange therefore survives only in the string field. The same
            // rule holds for the sent serial below.
            if (Functions.IsNumeric(Functions.GetXMLKey(xmlNode, "serialtx")))
            {
                qso.Srx = Functions.GetXMLKey(xmlNode, "serialtx");
            }
            qso.StxString = Functions.GetXMLKey(xmlNode, "serialrx");
            if (Functions.IsNumeric(Functions.GetXMLKey(xmlNode, "serialrx")))
            {
                qso.Stx = Functions.GetXMLKey(xmlNode, "serialrx");
            }

            //convert QSO object to ADIF string
            var adifWriteMsg = new AdifManagement().WriteToADIF(qso, true, AdifManagement.AdifVersion.Version2x);
            TCPMessage txMessage = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
            txMessage.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(adifWriteMsg)));
            txMessage.Items.Add(new TCPMessageItem("SOURCE", "CqData"));
            TCPClientManager.SendMessage(txMessage);
        }
        catch (Exception ex)
        {
            LogWriter.Write("CQDataMsg", ex);
        }
    }

    /// <summary>
    /// Handles "AdifString" messages. It does the same as SendAdifText but labels the sender
    /// "ForwardText", so the receiver can tell routed text from directly sent text.
    /// </summary>
    private void ForwardTextMessage(string msg)
    {
        try
        {
            if (String.IsNullOrEmpty(msg))
            {
                return;
            }
            LogWriter.Write("CabrilloMessage: " + msg, LogWriter.Log4OmLogLevel.Debug);
            TCPMessage txMessage = new TCPMessage { MessageType = MessageTypeEnum.QsoMessage, MessageAction = MessageActionCatalog.AddQso };
            txMessage.Items.Add(new TCPMessageItem("ADIF_STRING", WithAdifHeader(msg)));
            txMessage.Items.Add(new TCPMessageItem("SOURCE", "ForwardText"));
            TCPClientManager.SendMessage(txMessage);
        }
        catch (Exception ex)
        {
            LogWriter.Write("CQDataMsg", ex);
        }
    }
}
