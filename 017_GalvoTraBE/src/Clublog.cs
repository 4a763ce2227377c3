/*
 * Holds per-callsign records that carry optional Start and End limits, in separate lists, and
 * answers whether a callsign has an entry valid at a given moment. Each lookup walks its list in
 * order, takes entries whose Call equals the callsign exactly, skips those whose Start is after or
 * End is before the check date, and returns the first survivor. A string date is turned into a
 * DateTime through Functions.ConvertDate and DateTime.Parse, and falls back to the current UTC
 * time when it is empty or fails to convert. Exception lookups also report through found whether
 * the callsign appeared at all, zone lookups return 0 when nothing matches, and invalid-operation
 * lookups return a bool.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using GalvoTra.Common;

namespace GalvoTra.BE
{
    /// <summary>
    /// This namespace is part of the serialized form; deserializing data written under another
    /// value into this type fails.
    /// </summary>
    [DataContract(Namespace = "http//Log4OM/BE")]
    [System.Serializable]
    public class Clublog
    {

        #region Private data

        private string lastUpdate = string.Empty;
        /// <summary>
        /// Zone overrides keyed by callsign; the Actual list beside it is a separate set, queried
        /// only by the GetActualZoneException overloads.
        /// </summary>
        private List<ZoneException> zoneExceptions = new List<ZoneException>();
        private List<ZoneException> actualZoneExceptions = new List<ZoneException>();
        /// <summary>
        /// For these entries only presence for a callsign and date is reported, by
        /// GetInvalidOperation.
        /// </summary>
        private List<InvalidOperation> invalidOperations = new List<InvalidOperation>();
        private List<ExceptionRecord> exceptions = new List<ExceptionRecord>();
        /// <summary>
        /// Searched by GetActualExceptionRecord and GetActualExceptionByCallsign; the other
        /// exception lookups read only Exceptions.
        /// </summary>
        private List<ExceptionRecord> actualExceptions = new List<ExceptionRecord>();        
        #endregion

        #region Constructor

        public Clublog()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Lookups read whichever list is assigned at call time; assign a list rather than null,
        /// since every lookup reads its Count.
        /// </summary>
        [DataMember]
        public List<ExceptionRecord> Exceptions
        {
            get
            {
                return exceptions;
            }
            set
            {
                exceptions = value;
            }
        }

        [DataMember]
        public List<ExceptionRecord> ActualExceptions
        {
            get
            {
                return actualExceptions;
            }
            set
            {
                actualExceptions = value;
            }
        }

        [DataMember]
        public List<InvalidOperation> InvalidOperations
        {
            get
            {
                return invalidOperations;
            }
            set
            {
                invalidOperations = value;
            }
        }

        [DataMember]
        public List<ZoneException> ZoneExceptions
        {
            get
            {
                return zoneExceptions;
            }
            set
            {
                zoneExceptions = value;
            }
        }

        [DataMember]
        public List<ZoneException> ActualZoneExceptions
        {
            get
            {
                return actualZoneExceptions;
            }
            set
            {
                actualZoneExceptions = value;
            }
        }

        /// <summary>
        /// Kept as a plain string; nothing in this class parses or compares it.
        /// </summary>
        [DataMember]
        public string LastUpdate
        {
            get
            {
                return lastUpdate;
            }
            set
            {
                lastUpdate = value;
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Formats the current UTC time with the given pattern and hands it to the string overload,
        /// which keeps the current UTC time if ConvertDate or Parse rejects that text; the found
        /// assigned here is overwritten by that call.
        /// </summary>
        public ExceptionRecord GetExceptionRecord(string callsign, out bool found)
        {
            found = false;
            return this.GetExceptionRecord(callsign, DateTime.UtcNow.ToString("DATE_FORMAT"), out found);
        }

        /// <summary>
        /// found becomes true as soon as any entry has this callsign, even when every such entry is
        /// out of range and null is returned, so callers can tell an unknown callsign from one with
        /// no record valid on that date.
        /// </summary>
        public ExceptionRecord GetExceptionRecord(string callsign, string qsoDate, out bool found)
        {

            DateTime date = DateTime.UtcNow;
            found = false;

            // A null or empty qsoDate, or any exception thrown while converting or parsing it,
            // leaves date at the current UTC time.
            if (!string.IsNullOrEmpty(qsoDate))
            {
                try
                {
                    // DateTime.Parse reads whatever ConvertDate returns using the current
                    // culture's date rules.
                    date = DateTime.Parse(Functions.ConvertDate(qsoDate));
                }
                catch 
                {
                }
            }

            for (int ctr = 0; ctr < exceptions.Count; ctr++)
            {
                // String == is an ordinal, case-sensitive comparison, so callsigns must match
                // letter case exactly.
                if (exceptions[ctr].Call == callsign)
                {
                    found = true;
                    // A null Start leaves the lower bound open, and Start equal to date still
                    // passes, so both limits are inclusive. Example: when Start is later than the
                    // QSO date the entry is skipped and the scan moves on to any later entry for
                    // the same callsign.
                    if (exceptions[ctr].Start != null)
                    {
                        if (exceptions[ctr].Start > date)
                        {
                            continue;
                        }
                    }

                    if (exceptions[ctr].End != null)
                    {
                        if (exceptions[ctr].End < date)
                        {
                            continue;
                        }
                    }

                    // The first entry in list order whose range covers the date is returned.
                    return exceptions[ctr];
                }
            }

            return null;
        }

        /// <summary>
        /// Same matching as the string overload, with the date supplied directly so nothing is
        /// parsed; found still turns true on any callsign match.
        /// </summary>
        public ExceptionRecord GetExceptionRecord(string callsign, DateTime checkDate, out bool found)
        {

            found = false;
            for (int ctr = 0; ctr < exceptions.Count; ctr++)
            {
                if (exceptions[ctr].Call == callsign)
                {
                    found = true;
                    if (exceptions[ctr].Start != null)
                    {
                        if (exceptions[ctr].Start > checkDate)
                        {
                            continue;
                        }
                    }

                    if (exceptions[ctr].End != null)
                    {
                        if (exceptions[ctr].End < checkDate)
                        {
                            continue;
                        }
                    }

                    return exceptions[ctr];
                }
            }

            return null;

        }

        /// <summary>
        /// Searches ActualExceptions against the current UTC time, read separately for the Start
        /// and the End check.
        /// </summary>
        public ExceptionRecord GetActualExceptionRecord(string callsign, out bool found)
        {            
            found = false;
            for (int ctr = 0; ctr < actualExceptions.Count; ctr++)
            {
                if (actualExceptions[ctr].Call == callsign)
                {
                    found = true;
                    if (actualExceptions[ctr].Start != null)
                    {
                        if (actualExceptions[ctr].Start > DateTime.UtcNow)
                        {
                            continue;
                        }
                    }

                    if (actualExceptions[ctr].End != null)
                    {
                        if (actualExceptions[ctr].End < DateTime.UtcNow)
                        {
                            continue;
                        }
                    }

                    return actualExceptions[ctr];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every Exceptions entry for the callsign in list order, ignoring Start and End;
        /// an empty list, not null, when none match.
        /// </summary>
        public List<ExceptionRecord> GetExceptionByCallsign(string callsign)
        {
            List<ExceptionRecord> list = new List<ExceptionRecord>();

            for (int ctr = 0; ctr < exceptions.Count; ctr++)
            {
                if (exceptions[ctr].Call == callsign)
                {
                    list.Add(exceptions[ctr]);
                }
            }

            return list;
        }

        /// <summary>
        /// Same as GetExceptionByCallsign but over ActualExceptions.
        /// </summary>
        public List<ExceptionRecord> GetActualExceptionByCallsign(string callsign)
        {
            List<ExceptionRecord> list = new List<ExceptionRecord>();

            for (int ctr = 0; ctr < actualExceptions.Count; ctr++)
            {
                if (actualExceptions[ctr].Call == callsign)
                {
                    list.Add(actualExceptions[ctr]);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the Zone of the first ZoneExceptions entry covering the date, or 0 when none
        /// does, so a stored Zone of 0 reads the same as no match.
        /// </summary>
        public int GetZoneException(string callsign, string qsoDate)
        {
            DateTime date = DateTime.UtcNow;

            if (!string.IsNullOrEmpty(qsoDate))
            {
                try
                {
                    date = DateTime.Parse(Functions.ConvertDate(qsoDate));
                }
                catch
                {
 
                }
            }

            for (int ctr = 0; ctr < zoneExceptions.Count; ctr++)
            {
                if (zoneExceptions[ctr].Call == callsign)
                {           
                    if (zoneExceptions[ctr].Start != null)
                    {
                        if (zoneExceptions[ctr].Start > date)
                        {
                            continue;
                        }
                    }

                    if (zoneExceptions[ctr].End != null)
                    {
                        if (zoneExceptions[ctr].End < date)
                        {
                            continue;
                        }
                    }

                    return zoneExceptions[ctr].Zone;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same date parsing and matching as GetZoneException, over ActualZoneExceptions.
        /// </summary>
        public int GetActualZoneException(string callsign, string qsoDate)
        {

            DateTime date = DateTime.UtcNow;

            if (!string.IsNullOrEmpty(qsoDate))
            {
                try
                {
                    date = DateTime.Parse(Functions.ConvertDate(qsoDate));
                }
                catch
                {
                    
                }
            }

            for (int ctr = 0; ctr < actualZoneExceptions.Count; ctr++)
            {
                if (actualZoneExceptions[ctr].Call == callsign)
                {
                    if (actualZoneExceptions[ctr].Start != null)
                    {
                        if (actualZoneExceptions[ctr].Start > date)
                        {
                            continue;
                        }
                    }

                    if (actualZoneExceptions[ctr].End != null)
                    {
                        if (actualZoneExceptions[ctr].End < date)
                        {
                            continue;
                        }
                    }

                    return actualZoneExceptions[ctr].Zone;
                }
            }

            return 0;
        }

        /// <summary>
        /// DateTime overload of GetZoneException: no parsing, same inclusive limits and 0 when
        /// nothing covers the date.
        /// </summary>
        public int GetZoneException(string callsign, DateTime checkDate)
        {

            for (int ctr = 0; ctr < zoneExceptions.Count; ctr++)
            {
                if (zoneExceptions[ctr].Call == callsign)
                {
                    if (zoneExceptions[ctr].Start != null)
                    {
                        if (zoneExceptions[ctr].Start > checkDate)
                        {
                            continue;
                        }
                    }

                    if (zoneExceptions[ctr].End != null)
                    {
                        if (zoneExceptions[ctr].End < checkDate)
                        {
                            continue;
                        }
                    }

                    return zoneExceptions[ctr].Zone;
                }
            }

            return 0;
        }

        /// <summary>
        /// Checks ActualZoneExceptions against the current UTC time; unlike the other overload it
        /// takes no date.
        /// </summary>
        public int GetActualZoneException(string callsign)
        {                        

            for (int ctr = 0; ctr < actualZoneExceptions.Count; ctr++)
            {
                if (actualZoneExceptions[ctr].Call == callsign)
                {
                    if (actualZoneExceptions[ctr].Start != null)
                    {
                        if (actualZoneExceptions[ctr].Start > DateTime.UtcNow)
                        {
                            continue;
                        }
                    }

                    if (actualZoneExceptions[ctr].End != null)
                    {
                        if (actualZoneExceptions[ctr].End < DateTime.UtcNow)
                        {
                            continue;
                        }
                    }

                    return actualZoneExceptions[ctr].Zone;
                }
            }

            return 0;
        }

        /// <summary>
        /// qsoDate defaults to empty, which makes the check use the current UTC time; returns true
        /// as soon as one entry for the callsign covers the date.
        /// </summary>
        public bool GetInvalidOperation(string callsign,  string qsoDate = "")
        {
            DateTime date = DateTime.UtcNow;

            if (!string.IsNullOrEmpty(qsoDate))
            {
                try
                {
                    date = DateTime.Parse(Functions.ConvertDate(qsoDate));
                }
                catch
                {

                }
            }

            for (int ctr = 0; ctr < invalidOperations.Count; ctr++)
            {
                if (invalidOperations[ctr].Call == callsign)
                {
                    if (invalidOperations[ctr].Start != null)
                    {
                        if (invalidOperations[ctr].Start > date)
                        {
                            continue;
                        }
                    }

                    if (invalidOperations[ctr].End != null)
                    {
                        if (invalidOperations[ctr].End < date)
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// DateTime overload of GetInvalidOperation with the same inclusive Start and End limits.
        /// </summary>
        public bool GetInvalidOperation(string callsign, DateTime checkDate)
        {

            for (int ctr = 0; ctr < invalidOperations.Count; ctr++)
            {
                if (invalidOperations[ctr].Call == callsign)
                {
                    if (invalidOperations[ctr].Start != null)
                    {
                        if (invalidOperations[ctr].Start > checkDate)
                        {
                            continue;
                        }
                    }

                    if (invalidOperations[ctr].End != null)
                    {
                        if (invalidOperations[ctr].End < checkDate)
                        {
                            continue;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        #endregion        
    }
}
