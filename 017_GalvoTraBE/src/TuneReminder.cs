/*
 * Groups the antennas of one tunable device under a description, a device type and a note.
 * Antennas are keyed by their trimmed, upper-cased description: SaveAntenna replaces an antenna
 * with a matching name or appends a new one. SetCurrentAntenna, ClearCurrentAntenna and
 * GetCurrentAntenna manage the IsCurrent flags on the antennas. Clone copies the antennas deeply.
 */
using System;
using System.Collections.Generic;
using GalvoTra.Common;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    public class TuneReminder : ICloneable
    {
        #region Properties

        [DataMember]
        public tunableDeviceEnum DeviceType;

        [DataMember]
        public bool IsCurrent = false;

        [DataMember]
        public string TuneDescription = string.Empty;

        [DataMember]
        public List<TuneAntenna> TuneAntennas = new List<TuneAntenna>();

        [DataMember]
        public string Note = string.Empty;
        
        #endregion

        #region Constructor
        /// <summary>
        /// Empty Costructor
        /// </summary>
        public TuneReminder ()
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
            return TuneDescription.Trim().ToUpper();
        }


        /// <summary>
        /// The name is matched after trimming and upper-casing, so " yagi " matches "YAGI". A null
        /// argument throws.
        /// </summary>
        public bool IsAntennaExisting(string tuneAntenna)
        {
            foreach (TuneAntenna item in this.TuneAntennas)
            {
                if (tuneAntenna.ToUpper().Trim() == item.AntennaDescription.ToUpper().Trim())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A replaced antenna moves to the end of the list, and the caller's instance is stored as
        /// it is, including its IsCurrent flag.
        /// </summary>
        public void SaveAntenna(TuneAntenna tuneAntenna)
        {
            foreach (TuneAntenna item in this.TuneAntennas)
            {
                if (item.AntennaDescription.Trim().ToUpper() == tuneAntenna.AntennaDescription.Trim().ToUpper())
                {
                    TuneAntennas.Remove(item);
                    TuneAntennas.Add(tuneAntenna);
                    return;
                }
            }

            TuneAntennas.Add(tuneAntenna);
        }

        public void ClearCurrentAntenna()
        {
            foreach (TuneAntenna ant in TuneAntennas)
            {
                ant.IsCurrent = false;
            }
        }

        /// <summary>
        /// Sets the flag on every antenna and clears it on the rest. A name that matches nothing
        /// leaves no antenna current, and duplicate names would all be marked.
        /// </summary>
        public void SetCurrentAntenna(string antennaDescription)
        {
            foreach (TuneAntenna ant in TuneAntennas)
            {
                ant.IsCurrent = ant.AntennaDescription.Trim().ToUpper() == antennaDescription.Trim().ToUpper() ? true : false;
            }
        }

        /// <summary>
        /// Returns the first flagged antenna as the stored instance, or null when none is flagged.
        /// </summary>
        public TuneAntenna GetCurrentAntenna()
        {
            foreach (TuneAntenna ant in TuneAntennas)
            {
                if (ant.IsCurrent) { return ant; }
            }

            return null;
        }

        /// <summary>
        /// The antennas are cloned one by one, and each one clones its own settings.
        /// </summary>
        public object Clone()
        {
            TuneReminder clonedTuneReminder = (TuneReminder)this.MemberwiseClone();
            clonedTuneReminder.TuneAntennas = new List<TuneAntenna>();

            foreach (TuneAntenna ant in TuneAntennas)
            { 
                clonedTuneReminder.TuneAntennas.Add((TuneAntenna)ant.Clone());
            }

            return clonedTuneReminder;
        }
        #endregion
    }
}
