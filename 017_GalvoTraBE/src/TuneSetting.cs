/*
 * Holds one set of tuning values for a frequency and band. Frequency is the key that TuneAntenna
 * uses to replace and delete settings, and Valid treats any setting whose Frequency is not
 * positive as invalid. Clone is a plain field copy.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    public class TuneSetting : ICloneable
    {
        #region Properties

        [DataMember]
        public decimal Frequency = 0;
        
        [DataMember]
        public string Band = string.Empty;

        /// <summary>
        /// TuneValue, LoadValue and PlateValue start at -1 and keep that value until set.
        /// </summary>
        [DataMember]
        public decimal TuneValue = -1;

        [DataMember]
        public decimal LoadValue = -1;

        [DataMember]
        public decimal PlateValue = -1;

        #endregion

        #region Costructor

        /// <summary>
        /// Empty Costructor
        /// </summary>
        public TuneSetting()
	    {
	    }

        #endregion


        #region Methods

        /// <summary>
        /// Return a string representation of current object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // PlateValue is labelled TR. For example, Frequency 14.2, Plate 5, Load 3 and Tune 7
            // give "14.2 TR: 5 LO: 3 TU: 7". The numbers follow the current culture's decimal
            // format.
            return Frequency.ToString() + " TR: " + PlateValue.ToString() 
                + " LO: " + LoadValue.ToString() 
                + " TU: " + TuneValue.ToString();
        }


        /// <summary>
        /// A default setting, such as the one TuneAntenna.GetNearest returns when no setting
        /// matches, has Frequency 0 and so is not valid.
        /// </summary>
        public bool Valid
        {
            get
            {
                return (this.Frequency > 0);
            }
        }

        /// <summary>
        /// Every field is a number or an immutable string, so a memberwise copy is enough to keep
        /// the copy and the original independent.
        /// </summary>
        public object Clone()
        {
            return (TuneSetting)this.MemberwiseClone();
        }
        #endregion
    }
}
