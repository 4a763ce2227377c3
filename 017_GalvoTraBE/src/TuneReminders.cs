/*
 * Holds the list of tuners. SaveTuner and IsTunerExisting key tuners by their trimmed, upper-cased
 * description. SetCurrent, GetCurrent and ClearCurrent manage the IsCurrent flag on each tuner,
 * and GetCurrent returns the first flagged one.
 */
using System;
using System.Collections.Generic;
using GalvoTra.Common;
using System.Xml.Serialization;

namespace GalvoTra.BE
{
	[Serializable]
    public class TuneReminders : List<TuneReminder>
	{

        #region Constructor

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public TuneReminders ()
	    {
        }
        #endregion


        #region Methods

        /// <summary>
        /// The description is compared after trimming and upper-casing; a null argument throws.
        /// </summary>
        public bool IsTunerExisting(string tuneDescription)
        {
            foreach (TuneReminder item in this)
            {
                if (tuneDescription.ToUpper().Trim() == item.TuneDescription.ToUpper().Trim())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A replaced tuner moves to the end of the list. Returning right after Remove keeps the
        /// foreach from going on over the changed list.
        /// </summary>
        public void SaveTuner(TuneReminder tuneReminder)
        {
            foreach (TuneReminder item in this)
            {
                if (item.TuneDescription.Trim().ToUpper() == tuneReminder.TuneDescription.Trim().ToUpper())
                {
                    this.Remove(item);
                    this.Add(tuneReminder);
                    return;
                }
            }

            this.Add(tuneReminder);
        }

        /// <summary>
        /// Unlike SaveTuner, this comparison is exact, case-sensitive and untrimmed. "AMP" does not
        /// select "Amp", and a name that matches nothing clears every flag.
        /// </summary>
        public void SetCurrent(string tuneDescription)
        {
            foreach (TuneReminder item in this)
            {
                item.IsCurrent = item.TuneDescription == tuneDescription ? true : false;
            }
        }

        /// <summary>
        /// Returns the stored instance, or null when no tuner is flagged.
        /// </summary>
        public TuneReminder GetCurrent()
        {
            foreach (TuneReminder item in this)
            {
                if (item.IsCurrent)
                {
                    return item;
                }
            }

            return null;
        }

        public void ClearCurrent()
        {
            foreach (TuneReminder item in this)
            {
                item.IsCurrent = false;
            }
        }
        #endregion

    }
}
