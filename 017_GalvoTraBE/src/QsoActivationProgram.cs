/*
 * Models a whole activation program: its identity and description, where it applies (DXCC list,
 * bands, CW/phone/digital flags, a date window, activator calls) and the list of reference items.
 * Setting the program code or the custom flag copies the new value into every item already in the
 * list, which keeps the items in step with the program. Lookups go through GetByCode, which
 * returns copies, so a caller can change a result's simple fields without touching the stored
 * item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using GalvoTra.BE;

namespace GalvoTra.BE
{
    /// <summary>
    /// An activation "Program" to be associated with QSO's and 
    /// the collection of QsoActivations with 
    /// specific attributes that may apply to the 
    /// program as a whole.
    /// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class QsoActivationProgram : ICloneable
    {
        bool activationByCalls = false;
        string activationProgramCode = string.Empty;
        string activationProgramDescription = string.Empty;
        List<string> dxccList = new List<string>();
        /// <summary>
        /// Unlike a single item, a program defaults to being a custom award.
        /// </summary>
        bool customAward = true;
        RegularExpressionFilters regExpSearch = new RegularExpressionFilters();
        List<string> validBands = new List<string>();
        bool isCw = true;
        bool isPhone = true;
        bool isDigital = true;
        DateTime validFrom = DateTime.MinValue;
        DateTime validTo = DateTime.MaxValue;
        List<QsoActivation> qsoActivationItems = new List<QsoActivation>();
        /// <summary>
        /// Set to the UTC time when the object is constructed. A data contract deserializer skips
        /// initializers, so a loaded program keeps its stored value instead.
        /// </summary>
        DateTime lastUpdate = DateTime.UtcNow;
        string filePath = string.Empty;
        List<string> activatorCalls = new List<string>();
        string programUrl = string.Empty;
        string author = string.Empty;

        public QsoActivationProgram()
        {
        }

        public QsoActivation GetByCode(string code, DateTime qsoDate)
        {
            // Scans the items in order and returns the first one whose code matches ignoring case
            // and whose window contains the contact date, bounds included. For example, "ab1"
            // finds an item coded "AB1" when qsoDate equals that item's ValidFrom. Returns null
            // when nothing matches; code must not be null, because ToUpper is called on it.
            foreach (QsoActivation qa in qsoActivationItems)
            {
                if (code.ToUpper() == qa.ActivationCode.ToUpper() && qsoDate >= qa.ValidFrom && qsoDate <= qa.ValidTo)
                {
                    // The returned copy is shallow, so its ActivatorCalls and GridSquares lists
                    // are still those of the stored item.
                    return (QsoActivation)qa.Clone();
                }
            }
            return null;
        }

        public override string ToString()
        {
            string val = activationProgramCode + " - " + activationProgramDescription;
            return val;
        }

        public string RealProgramCode
        {
            get
            {
                if (customAward)
                {
                    return activationProgramCode + "+";
                }
                else return activationProgramCode;
            }
        }

        /// <summary>
        /// Marked XmlIgnore and given no DataMember, so the path goes out through neither
        /// serializer and must be set again after loading.
        /// </summary>
        [XmlIgnore]
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        [DataMember]
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }

        [DataMember]
        public string ProgramUrl
        {
            get { return programUrl; }
            set { programUrl = value; }
        }

        [DataMember]
        public string ActivationProgramCode
        {
            get { return activationProgramCode; }
            set
            {
                activationProgramCode = value;
                // The list can be null here, for instance while a data contract deserializer fills
                // in members without having run field initializers. Items assigned later through
                // QsoActivationItems are not updated, so the code must be set after the list for
                // the items to carry it.
                if (qsoActivationItems != null)
                {
                    foreach (QsoActivation qa in qsoActivationItems)
                    {
                        qa.ActivationProgramCode = value;
                    }
                }
            }
        }

        [DataMember]
        public List<string> ValidBands
        {
            get { return validBands; }
            set { validBands = value; }
        }

        [DataMember]
        public RegularExpressionFilters RegExpSearch
        {
            get { return regExpSearch; }
            set { regExpSearch = value; }
        }

        [DataMember]
        public bool CustomAward
        {
            get { return customAward; }
            set
            {
                customAward = value;
                // Works the same way as the program code: only items in the current list receive
                // the flag.
                if (qsoActivationItems != null)
                {
                    foreach (QsoActivation qa in qsoActivationItems)
                    {
                        qa.CustomAward = value;
                    }
                }
            }
        }

        [DataMember]
        public string ActivationProgramDescription
        {
            get { return activationProgramDescription; }
            set { activationProgramDescription = value; }
        }

        [DataMember]
        public List<string> DxccList
        {
            get { return dxccList; }
            set { dxccList = value; }
        }

        [DataMember]
        public bool IsPhone
        {
            get { return isPhone; }
            set { isPhone = value; }
        }

        [DataMember]
        public bool IsCw
        {
            get { return isCw; }
            set { isCw = value; }
        }

        [DataMember]
        public bool IsDigital
        {
            get { return isDigital; }
            set { isDigital = value; }
        }

        [DataMember]
        public DateTime ValidFrom
        {
            get { return validFrom; }
            set { validFrom = value; }
        }

        [DataMember]
        public DateTime ValidTo
        {
            get { return validTo; }
            set { validTo = value; }
        }

        [DataMember]
        public List<QsoActivation> QsoActivationItems
        {
            get { return qsoActivationItems; }
            set { qsoActivationItems = value; }
        }

        [DataMember]
        public List<string> ActivatorCalls
        {
            get { return activatorCalls; }
            set { activatorCalls = value; }
        }

        [DataMember]
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        [DataMember]
        public bool ActivationByCalls
        {
            get { return activationByCalls; }
            set { activationByCalls = value; }
        }

        public object Clone()
        {
            // Shallow copy: the clone shares the item list, every string list and the RegExpSearch
            // object, so editing items through either copy affects both.
            QsoActivationProgram result = (QsoActivationProgram)this.MemberwiseClone();
            return result;
        }
    }
}
