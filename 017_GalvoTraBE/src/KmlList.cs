using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Represents a Kml that i worked.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Kml
    {
        private string locator = string.Empty;
        private Log attachedLog = new Log();

        /// <summary>
        /// Initializes a new instance of the <see cref="Kml"/> class.
        /// </summary>
        /// <param name="providedlocator">The providedlocator.</param>
        public Kml(string providedlocator)
        {
            // The constructor trims and upper-cases the value like the Locator setter; a null value
            // is stored as given.
            locator = providedlocator == null ? providedlocator : providedlocator.Trim().ToUpper();
        }
        /// <summary>
        /// Gets or sets the locator.
        /// </summary>
        /// <value>
        /// The locator.
        /// </value>
        [DataMember]
        public string Locator
        {
            get { return locator; }
            // Normalises to upper case without surrounding spaces, which the comparison in
            // GetByLocator depends on. A null value throws.
            set { locator = value.Trim().ToUpper(); }
        }
        /// <summary>
        /// Gets or sets the attached log.
        /// </summary>
        /// <value>
        /// The attached log.
        /// </value>
        [DataMember]
        public Log AttachedLog
        {
            get { return attachedLog; }
            set { attachedLog = value; }
        }
    }

    /// <summary>
    /// A list of Kml entries.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class KmlList : List<Kml>
    {
        private AwardStatistics stats;
        /// <summary>
        /// Initializes a new instance of the <see cref="KmlList"/> class and builds the statistics from the locators.
        /// </summary>
        /// <param name="locators">The location dictionary. Both locator and country have to be passed.</param>
        public KmlList(Dictionary<string, string> locators)
        {
            // The statistics are built once here from the dictionary. Adding Kml entries to the
            // list later does not update them.
            stats = new AwardStatistics(locators);
        }
        /// <summary>
        /// Gets or sets the stats.
        /// </summary>
        /// <value>
        /// The stats.
        /// </value>
        public AwardStatistics Stats
        {
            get { return stats; }
            set { stats = value; }
        }

        /// <summary>
        /// Gets the Kml entry by locator.
        /// </summary>
        /// <param name="locator">The locator to search and retrieve. Compared case-insensitively, exact match.</param>
        /// <returns>Returns the Kml entry if found or null if not found</returns>
        public Kml GetByLocator(string locator)
        {
            // Returns the first match. The argument is trimmed and upper-cased, and a null
            // argument throws.
            foreach (Kml km in this)
            {
                if (km.Locator == locator.Trim().ToUpper())
                {
                    return km;
                }
            }
            return null;
        }
    }
}
