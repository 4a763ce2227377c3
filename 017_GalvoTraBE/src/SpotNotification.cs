/*
 * Holds one spot-alert rule: criteria for the spotter, the DX station, bands, DXCC entries,
 * cluster "new" flags and IOTA, plus which alert channels fire and at what priority. Each
 * criterion sits in a private field exposed through a DataMember property, so the data contract
 * serializes it. ToString condenses mainly the DX-side criteria into a one-line label. The
 * constructor gives every instance its own AlertId, and Clone issues a new one, so a copy gets a
 * different identifier from its source.
 */
using System;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http//Log4OM/BE")]
    public class SpotNotification : ICloneable
    {
        /// <summary>
        /// Starts empty but is replaced by the constructor. DataContractSerializer creates objects
        /// without running constructors or field initializers, so a deserialized instance takes
        /// AlertId, and every other member, only from the stream.
        /// </summary>
        Guid alertId = Guid.Empty;
        bool enabled;
        String queryDescription = String.Empty;

        /// <summary>
        /// A public field rather than a property, yet marked DataMember, so the filters are
        /// serialized with the properties. It plays no part in ToString.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public RegularExpressionFilters RegexpFilters = new RegularExpressionFilters();

        String spotterCallsign = String.Empty;
        String spotterContinent = String.Empty;
        String dxCallsign = String.Empty;
        String dxContinent = String.Empty;

        /// <summary>
        /// Both lists start empty, but their property setters replace them wholesale with whatever
        /// list is passed, null included.
        /// </summary>
        List<string> dxDxccList = new List<string>();
        List<string> dxBandList = new List<string>();

        /// <summary>
        /// Cluster-side criteria: ToString prints filterType only when at least one of the four
        /// "new" flags below is set.
        /// </summary>
        ClusterVisualization filterType;
        bool newOne;
        bool newBand;
        bool newMode;
        bool newBandOnMode;

        List<BandPlanEmissionTypeEnum> modeList = new List<BandPlanEmissionTypeEnum>();

        /// <summary>
        /// IOTA counterparts of the cluster fields above. None of them, nor iotaGroupName, appear
        /// in the ToString label.
        /// </summary>
        ClusterVisualization iotaFilterType;
        bool iotaNewOne;
        bool iotaNewBand;
        bool iotaNewMode;
        bool iotaNewBandOnMode;
        List<BandPlanEmissionTypeEnum> iotaModeList = new List<BandPlanEmissionTypeEnum>();

        List<String> iotaGroupName = new List<string>();

        /// <summary>
        /// Alert channels, priority and the three markers below are independent flags, and ToString
        /// shows only iota, scl and lotw.
        /// </summary>
        bool audioAlert;
        bool emailAlert;
        bool pushAlert;
        NotificationPriority priority;

        bool lotw;
        bool iota;
        bool scl;

        String customMessage = String.Empty;

        public SpotNotification()
        {
            this.alertId = Guid.NewGuid();
        }

        /// <summary>
        /// Concatenates the label in a fixed order: emission types, DX callsign, bands, DX
        /// continent, DXCC, then visualization and "new" flags, and finally the IOTA, SCL, LOTW and
        /// spotter markers. Each part adds its own separators, and the whole string is trimmed once
        /// at the end. So a rule whose only criterion is DxCallsign "CALL" yields "[CALL]," once
        /// the leading space is removed.
        /// </summary>
        public override String ToString()
        {
            String returnValue = String.Empty;

            try
            {
                if (this.modeList.Count > 0)
                {
                    returnValue += "[";

                    foreach (var item in this.modeList)
                    {
                        returnValue += item.ToString() + ", ";
                    }
                    // Trim drops the space after the last comma but keeps the comma, so two modes
                    // printing as A and B give "[A, B,]".
                    returnValue = returnValue.Trim() + "]";
                }

                if (!string.IsNullOrEmpty(this.dxCallsign))
                {
                    returnValue += " [" + this.dxCallsign + "], ";
                }

                // Bands are appended bare, each followed by ", ", with no enclosing brackets.
                if (this.dxBandList.Count > 0)
                {
                    foreach (String item in this.dxBandList)
                    {
                        returnValue += item + ", ";
                    }
                }

                if (!string.IsNullOrEmpty(this.dxContinent))
                {
                    returnValue += " [" + this.dxContinent + "], ";
                }

                // A single DXCC entry is shown by name, while two or more collapse into a fixed
                // placeholder so the label stays short.
                if (this.dxDxccList.Count == 1)
                {
                    returnValue += " [" + this.dxDxccList[0] + "], ";
                }

                if (this.dxDxccList.Count > 1)
                {
                    returnValue += " [DXCC list ...], ";
                }

                // The IOTA "new" flags play no part here, only the four cluster flags.
                if (this.newOne || this.newBandOnMode || this.newBand || this.newMode)
                {

                    // Only the five listed visualizations add a name, and any other value goes
                    // straight to " New:[".
                    switch (this.filterType)
                    {
                        case ClusterVisualization.Country: returnValue += "Country"; break;
                        case ClusterVisualization.EQSL: returnValue += "eQSL"; break;
                        case ClusterVisualization.LOTW: returnValue += "LOTW"; break;
                        case ClusterVisualization.LOTW_QSL: returnValue += "LOTW/QSL"; break;
                        case ClusterVisualization.QSL: returnValue += "QSL"; break;
                        default: break;
                    }

                    // Flags are listed in this fixed order, each followed by ", ", so the closing
                    // bracket follows a comma, for example " New:[New one, New band, ]".
                    returnValue += " New:[";
                    if (this.newOne)
                    {
                        returnValue += "New one, ";
                    }
                    if (this.newBand)
                    {
                        returnValue += "New band, ";
                    }
                    if (this.newMode)
                    {
                        returnValue += "New mode, ";
                    }
                    if (this.newBandOnMode)
                    {
                        returnValue += "New mode/band, ";
                    }
                    returnValue += "]";
                }

                if (this.iota)
                {
                    returnValue += " [IOTA]";
                }

                if (this.scl)
                {
                    returnValue += " [SCL]";
                }

                if (this.lotw)
                {
                    returnValue += " [LOTW]";
                }

                // Spotter criteria are reduced to a single marker, whichever of callsign or
                // continent is set.
                if (!string.IsNullOrEmpty(this.spotterCallsign) || !string.IsNullOrEmpty(this.spotterContinent))
                {
                    returnValue += " [Spotter]";
                }

            }
            catch
            {
                // Any exception, such as reading Count on a list that was set to null through its
                // property, returns whatever was built so far, trimmed, instead of propagating.
                return returnValue.Trim();
            }

            return returnValue.Trim();
        }

        #region Properties
        [System.Runtime.Serialization.DataMemberAttribute]
        public Guid AlertId
        {
            get { return alertId; }
            set { alertId = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public String QueryDescription
        {
            get { return queryDescription; }
            set { queryDescription = value; }
        }

        #region spot info
        [System.Runtime.Serialization.DataMemberAttribute]
        public String SpotterContinent
        {
            get { return spotterContinent; }
            set { spotterContinent = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public String SpotterCallsign
        {
            get { return spotterCallsign; }
            set { spotterCallsign = value; }
        }

        /// <summary>
        /// Band choices are serialized with the filter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public List<string> DxBandList
        {
            get { return dxBandList; }
            set { dxBandList = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public List<string> DxDxccList
        {
            get { return dxDxccList; }
            set { dxDxccList = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public String DxContinent
        {
            get { return dxContinent; }
            set { dxContinent = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public String DxCallsign
        {
            get { return dxCallsign; }
            set { dxCallsign = value; }
        }
        #endregion

        #region DX Cluster
        [System.Runtime.Serialization.DataMemberAttribute]
        public ClusterVisualization FilterType
        {
            get { return filterType; }
            set { filterType = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool NewBandOnMode
        {
            get { return newBandOnMode; }
            set { newBandOnMode = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool NewMode
        {
            get { return newMode; }
            set { newMode = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool NewBand
        {
            get { return newBand; }
            set { newBand = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool NewOne
        {
            get { return newOne; }
            set { newOne = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public List<BandPlanEmissionTypeEnum> ModeList
        {
            get { return modeList; }
            set { modeList = value; }
        }
        #endregion

        #region IOTA

        [System.Runtime.Serialization.DataMemberAttribute]
        public List<String> IotaGroupName
        {
            get { return iotaGroupName; }
            set { iotaGroupName = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ClusterVisualization IotaFilterType
        {
            get { return iotaFilterType; }
            set { iotaFilterType = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IotaNewBandOnMode
        {
            get { return iotaNewBandOnMode; }
            set { iotaNewBandOnMode = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IotaNewMode
        {
            get { return iotaNewMode; }
            set { iotaNewMode = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IotaNewBand
        {
            get { return iotaNewBand; }
            set { iotaNewBand = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IotaNewOne
        {
            get { return iotaNewOne; }
            set { iotaNewOne = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public List<BandPlanEmissionTypeEnum> IotaModeList
        {
            get { return iotaModeList; }
            set { iotaModeList = value; }
        }
        #endregion

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Scl
        {
            get { return scl; }
            set { scl = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public NotificationPriority Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Iota
        {
            get { return iota; }
            set { iota = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool Lotw
        {
            get { return lotw; }
            set { lotw = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public String CustomMessage
        {
            get { return customMessage; }
            set { customMessage = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool PushAlert
        {
            get { return pushAlert; }
            set { pushAlert = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool EmailAlert
        {
            get { return emailAlert; }
            set { emailAlert = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool AudioAlert
        {
            get { return audioAlert; }
            set { audioAlert = value; }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares RegexpFilters and every list with the
        /// original: adding a band to the clone's DxBandList also adds it to the source. Only
        /// AlertId is made distinct.
        /// </summary>
        public object Clone()
        {
            SpotNotification clone = (SpotNotification)this.MemberwiseClone();
            clone.alertId = Guid.NewGuid();
            return clone;
        }
    }
}
