/*
 * Keeps the names of the input and output devices for digital modes. Both start as empty strings,
 * and the setters store any value unchanged, null included, so readers should not assume the text
 * is non-empty.
 */
namespace GalvoTra.BE
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class DigitalModeSettings
    {
        private string deviceIn = string.Empty;
        private string deviceOut = string.Empty;

        [DataMember()]
        public string DeviceIn
        {
            get
            {
                return this.deviceIn;
            }
            set
            {
                this.deviceIn = value;
            }
        }

        [DataMember()]
        public string DeviceOut
        {
            get
            {
                return this.deviceOut;
            }
            set
            {
                this.deviceOut = value;
            }
        }
    }
}
