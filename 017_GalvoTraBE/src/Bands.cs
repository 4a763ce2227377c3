/*
 * A serializable list of Band entries offering lookup by name and a merge of the modes all bands
 * carry into one Modes collection without repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    [System.Serializable]
    public class Bands: List<Band>
    {
        #region Constructor
        
        public Bands() { }

        #endregion

        #region Public members

        /// <summary>
        /// Returns the first Band whose BandName equals the argument, or a new default Band when
        /// none does, so callers get no null back.
        /// </summary>
        public Band GetBand (string band)
        {

            foreach (var b in this)
            {
                if (band == b.BandName)
                {
                    return b;
                }
            }

            return new Band();

        }

        /// <summary>
        /// Collects modes from each band in list order, skipping any the result already holds by
        /// Modes.Contains, so each distinct mode appears once at its first position.
        /// </summary>
        public Modes GetAllModes()
        {

            Modes modes = new Modes();

            foreach (var b in this)
            {
                foreach(var m in b.TheModes)
                {
                    if (!modes.Contains(m))
                    {
                        modes.Add(m);
                    }
                }
            }

            return modes;

        }

        #endregion
    }
}
