/*
 * Stores one antenna's tuning settings as a list of TuneSetting entries, each with a frequency and
 * band. SaveSetting and DeleteSetting treat Frequency as the key, and GetTuneByBand and GetNearest
 * look settings up by band and by closest frequency. Lookups return clones, while SaveSetting
 * stores the caller's instance. Clone copies the list deeply, so a cloned antenna can be edited on
 * its own.
 */
using System;
using System.Collections.Generic;
using GalvoTra.Common;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    public class TuneAntenna : ICloneable
    {
        #region Properties
        /// <summary>
        /// TuneReminder.SetCurrentAntenna sets this flag, and TuneReminder.GetCurrentAntenna reads
        /// it.
        /// </summary>
        [DataMember]
        public bool IsCurrent = false;

        /// <summary>
        /// TuneReminder matches antennas on this text after trimming it and upper-casing it.
        /// </summary>
        [DataMember]
        public string AntennaDescription = string.Empty;

        [DataMember]
        public List<TuneSetting> TuneSettings = new List<TuneSetting>();

        #endregion

        #region Constructor
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public TuneAntenna ()
	    {
	    }
        #endregion

        #region Methods

        /// <summary>
        /// Return string representation of current object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Trimmed and upper-cased, which is the same form used to match antennas by name.
            return AntennaDescription.Trim().ToUpper();
        }


        /// <summary>
        /// Save TuneSetting (update)
        /// </summary>
        /// <param name="tuneSetting"></param>
        public void SaveSetting(TuneSetting tuneSetting)
        {
            // Remove followed by an immediate return avoids changing the list while foreach is
            // still enumerating it. A replaced setting moves to the end of the list, and the
            // frequency must match exactly.
            foreach (TuneSetting item in this.TuneSettings)
            {
                if (item.Frequency == tuneSetting.Frequency)
                {
                    this.TuneSettings.Remove(item);
                    this.TuneSettings.Add(tuneSetting);
                    return;
                }
            }

            this.TuneSettings.Add(tuneSetting);
        }


        /// <summary>
        /// Returns clones of the settings whose Band equals band exactly; no match gives an empty
        /// list.
        /// </summary>
        public List<TuneSetting> GetTuneByBand(string band)
        {
            List<TuneSetting> tuneSettings = new List<TuneSetting>();

            try
            {
                foreach (TuneSetting item in this.TuneSettings)
                {
                    if (item.Band == band)
                    {
                        tuneSettings.Add((TuneSetting)item.Clone());
                    }
                }
            }
            catch { }

            return tuneSettings;
        }


        /// <summary>
        /// An empty or null band searches every setting. Among equally close settings, the first
        /// one in the list wins because the comparison is strict.
        /// </summary>
        public TuneSetting GetNearest(decimal freq, string band)
        {

            try
            {
                // -1 marks that nothing has been found yet, since a real distance is never
                // negative.
                decimal freqVariation = -1;

                TuneSetting tuneSetting = new TuneSetting();

                foreach (TuneSetting item in this.TuneSettings)
                {
                    if ((string.IsNullOrEmpty(band)) || ((!string.IsNullOrEmpty(band) && item.Band == band)))
                    {
                        // For example, with settings at 14.000 and 14.100 and freq 14.040, the
                        // distances are 0.040 and 0.060, so the 14.000 setting is chosen.
                        decimal variation = Math.Abs(item.Frequency - freq);

                        if (variation < freqVariation || freqVariation == -1)
                        {
                            freqVariation = variation;
                            tuneSetting = item;
                        }
                    }
                }

                // When nothing matches, this clones the default TuneSetting, whose Frequency is 0,
                // so its Valid property is false.
                return (TuneSetting)tuneSetting.Clone();
            }
            catch
            {
                return new TuneSetting();
            }
        }

        /// <summary>
        /// Delete TuneSetting by freq
        /// </summary>
        /// <param name="freq"></param>
        public void DeleteSetting(decimal freq)
        {
            try
            {
                // Only the first setting with exactly this frequency is removed, and returning
                // right away keeps the foreach from going on over the changed list.
                foreach (TuneSetting item in this.TuneSettings)
                {
                    if (item.Frequency == freq)
                    {
                        this.TuneSettings.Remove(item);
                        return;
                    }
                }
            }
            catch { }
        }


        public object Clone()
        {
            TuneAntenna clonedTuneAntenna = (TuneAntenna)this.MemberwiseClone();
            // A fresh list holding cloned settings keeps edits to the copy away from the original
            // antenna.
            clonedTuneAntenna.TuneSettings = new List<TuneSetting>();

            foreach (TuneSetting setting in this.TuneSettings)
            {
                clonedTuneAntenna.TuneSettings.Add((TuneSetting)setting.Clone());
            }

            return clonedTuneAntenna;
        }

        #endregion
    }
}
