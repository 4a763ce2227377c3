/*
 * Maps one internal mode name to its V2 mode and to its V3 mode plus submode. All four are strings
 * that start empty. ModeConversions scans lists of these rows in both directions. Clone uses
 * MemberwiseClone, which copies the four string references; because strings are immutable,
 * assigning a field on the copy leaves the original unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ModeConversion : ICloneable
    {
        private string mode = string.Empty;
        private string modeV2 = string.Empty;
        private string modeV3 = string.Empty;
        private string subModeV3 = string.Empty;

        public ModeConversion()
        {
        }

        [DataMember]
        public string Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        [DataMember]
        public string ModeV2
        {
            get { return modeV2; }
            set { modeV2 = value; }
        }

        [DataMember]
        public string ModeV3
        {
            get { return modeV3; }
            set { modeV3 = value; }
        }

        [DataMember]
        public string SubModeV3
        {
            get { return subModeV3; }
            set { subModeV3 = value; }
        }

        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
