/*
 * Stores the settings for a WinKeyer connection: the COM port, auto-connect and keep-on-top flags,
 * a words-per-minute value, a list of macro strings, and a set of single-byte WK_ register values
 * with defaults. All members are data-contract properties that read and write their fields
 * directly. Clone is the only method with logic, and it gives the copy its own macro list so the
 * two objects do not share one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class WinKeyerConfiguration : ICloneable
    {
        private bool autoConnect = false;
        private bool keepOnTop = false;
        private string comPort = string.Empty;
        /// <summary>
        /// The WK_ bytes start at the defaults listed here. No setter validates them, so any value
        /// from 0 to 255 is stored, and WK_WpmMin (default 5) is never compared with WK_WpmMax
        /// (default 20).
        /// </summary>
        private byte wK_ModeReg = 0x46;
        private byte wK_Speed = 10;
        private byte wK_Sidetone = 5;
        private byte wK_Weight = 50;
        private byte wK_LeadIn = 0;
        private byte wK_Tail = 0;
        private byte wK_WpmMin = 5;
        private byte wK_WpmMax = 20;
        private byte wK_X2mode = 0;
        private byte wK_Kcomp = 0;
        private byte wK_Farns = 0;
        private byte wK_SampAdj = 50;
        private byte wK_DitDahRatio = 50;
        private byte wK_PinCfg = 6;
        private byte wK_X1mode = 0xFF;
        /// <summary>
        /// WordsPerMinute is a double defaulting to 18, separate from the byte WK_Speed default of
        /// 10. Nothing in this class keeps the two in step.
        /// </summary>
        private double wordsPerMinute = 18;
        /// <summary>
        /// The macro list starts empty. It can still become null, either through the WkMacros
        /// setter or through data-contract deserialization that skips field initializers when the
        /// member is absent.
        /// </summary>
        private List<string> wkMacros = new List<string>();

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies the fields, and the clone then gets its own copy of the macro
        /// list, so changing it through either does not affect the other.
        /// </summary>
        public Object Clone()
        {
            WinKeyerConfiguration clone = this.MemberwiseClone() as WinKeyerConfiguration;
            // When the list is null, the clone keeps null as well, because MemberwiseClone has
            // already copied the null reference.
            if (this.wkMacros != null)
                clone.wkMacros = new List<string>(this.wkMacros);
            return clone;
        }
        #endregion

        [DataMember]
        public bool KeepOnTop
        {
            get { return this.keepOnTop; }
            set { this.keepOnTop = value; }
        }

        [DataMember]
        public List<string> WkMacros
        {
            // The getter and setter hand out and store the list object itself, not a copy, so
            // edits made by a caller reach this configuration. Only Clone produces a separate
            // list.
            get { return wkMacros; }
            set { wkMacros = value; }
        }
        [DataMember]
        public double WordsPerMinute
        {
            get { return wordsPerMinute; }
            set { wordsPerMinute = value; }
        }


        [DataMember]
        public bool AutoConnect
        {
            get { return autoConnect; }
            set { autoConnect = value; }
        }
        [DataMember]
        public string ComPort
        {
            get { return comPort; }
            set { comPort = value; }
        }
        [DataMember]
        public byte WK_ModeReg
        {
            get { return wK_ModeReg; }
            set { wK_ModeReg = value; }
        }
        [DataMember]
        public byte WK_Speed
        {
            get { return wK_Speed; }
            set { wK_Speed = value; }
        }
        [DataMember]
        public byte WK_Sidetone
        {
            get { return wK_Sidetone; }
            set { wK_Sidetone = value; }
        }
        [DataMember]
        public byte WK_Weight
        {
            get { return wK_Weight; }
            set { wK_Weight = value; }
        }
        [DataMember]
        public byte WK_LeadIn
        {
            get { return wK_LeadIn; }
            set { wK_LeadIn = value; }
        }
        [DataMember]
        public byte WK_Tail
        {
            get { return wK_Tail; }
            set { wK_Tail = value; }
        }
        [DataMember]
        public byte WK_WpmMin
        {
            get { return wK_WpmMin; }
            set { wK_WpmMin = value; }
        }
        [DataMember]
        public byte WK_WpmMax
        {
            get { return wK_WpmMax; }
            set { wK_WpmMax = value; }
        }
        [DataMember]
        public byte WK_X2mode
        {
            get { return wK_X2mode; }
            set { wK_X2mode = value; }
        }
        [DataMember]
        public byte WK_Kcomp
        {
            get { return wK_Kcomp; }
            set { wK_Kcomp = value; }
        }
        [DataMember]
        public byte WK_Farns
        {
            get { return wK_Farns; }
            set { wK_Farns = value; }
        }
        [DataMember]
        public byte WK_SampAdj
        {
            get { return wK_SampAdj; }
            set { wK_SampAdj = value; }
        }
        [DataMember]
        public byte WK_DitDahRatio
        {
            get { return wK_DitDahRatio; }
            set { wK_DitDahRatio = value; }
        }
        [DataMember]
        public byte WK_PinCfg
        {
            get { return wK_PinCfg; }
            set { wK_PinCfg = value; }
        }
        [DataMember]
        public byte WK_X1mode
        {
            get { return wK_X1mode; }
            set { wK_X1mode = value; }
        }
    }
}
