using System;
using CookComputing.XmlRpc;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// fldigi's XML-RPC interface at the configured address and port. A failed call is logged and
    /// clears the matching running flag, so the form shows the button that retries.
    /// </summary>
    public static class FldigiManagement
    {
        private static IFldigiManagement fldigi;

        public static void Initialize()
        {
            fldigi = XmlRpcProxyGen.Create<IFldigiManagement>();
            fldigi.Url = "http://" + StorageFile.TheProgramConfig.FlDigiAddress + ":" + StorageFile.TheProgramConfig.FlDigiPort + "/RPC2";
            StorageFile.Log4OM2FlDigiRunning = StorageFile.TheProgramConfig.FlDigiSendFreq;
            LogWriter.Write("Fldigi XML-RPC on " + fldigi.Url, LogWriter.Log4OmLogLevel.Info);
        }

        public static void Close()
        {
            fldigi = null;
            StorageFile.Log4OM2FlDigiRunning = false;
            StorageFile.FlDigi2Log4OMRunning = false;
        }

        public static void SetFrequency(double frequency)
        {
            try
            {
                // The logbook's frequency is in kHz, fldigi's rig frequency in Hz.
                fldigi?.SetFrequency(Math.Round(frequency * 1000));
            }
            catch (Exception ex)
            {
                StorageFile.Log4OM2FlDigiRunning = false;
                LogWriter.Write("Fldigi SetFrequency", ex);
            }
        }

        public static void SetMode(string mode)
        {
            try
            {
                fldigi?.SetMode(mode);
            }
            catch (Exception ex)
            {
                StorageFile.Log4OM2FlDigiRunning = false;
                LogWriter.Write("Fldigi SetMode", ex);
            }
        }

        /// <summary>
        /// True while fldigi transmits ("tx"; "rx" and "tune" count as not). Throws when fldigi
        /// cannot be reached, so the polling worker can tell.
        /// </summary>
        public static bool IsTransmitting()
        {
            if (fldigi == null)
            {
                throw new InvalidOperationException("Fldigi link is closed");
            }
            return string.Equals(fldigi.GetTrxStatus(), "tx", StringComparison.OrdinalIgnoreCase);
        }
    }
}
