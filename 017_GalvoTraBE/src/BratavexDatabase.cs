using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GalvoTra.Common;

namespace GalvoTra.BE
{
    /// <summary>
    /// Summit list. Every search returns clones, so callers can edit results without changing the
    /// database.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class BratavexDatabase  :  List<Summit>, ICloneable 
    {
        public BratavexDatabase()
        {
        }
        public virtual object Clone()
        {
            BratavexDatabase retVal = new BratavexDatabase();

            foreach (Summit item in this)
            {
                retVal.Add((Summit)item.Clone());
            }

            return retVal;
        }

        /// <summary>
        /// Searches the BratavexDatabase for the summits from the given Dxcc.
        /// If historic is true the search returns the found summits from all activation dates.
        /// If historic is false it returns only the actual valid summits.
        /// </summary>
        /// <param name="dxcc"></param>
        /// <param name="historic"></param>
        /// <returns></returns>
        public BratavexDatabase GetByDxcc(int dxcc, bool historic)
        {
            BratavexDatabase sotas = new BratavexDatabase();

            foreach (Summit item in this)
            {
                if (item.Dxcc.Contains(dxcc))
                {
                    if (historic || (!historic && !(item.ValidTo < DateTime.UtcNow)))
                    {
                        sotas.Add((Summit)item.Clone());
                    }
                }
            }
            return sotas;
        }
        /// <summary>
        /// Searches the BratavexDatabase for the summits from the given Association.
        /// If historic is true the search returns the found summits from all activation dates.
        /// If historic is false it returns only the actual valid summits.
        /// </summary>
        /// <param name="Association"></param>
        /// <param name="historic"></param>
        /// <returns></returns>
        public BratavexDatabase GetByAssociation(string Association, bool historic)
        {
            BratavexDatabase sotas = new BratavexDatabase();

            foreach (Summit item in this)
            {
                if (item.AssociationName.Contains(Association))
                {
                    if (historic || (!historic && !(item.ValidTo < DateTime.UtcNow)))
                    {
                        sotas.Add((Summit)item.Clone());
                    }
                }
            }
            return sotas;
        }
        /// <summary>
        /// Searches the BratavexDatabase for the summits whose SummitCode contains the given string.
        /// For example if the SummitCode=DM/NO following results are possible
        /// DM/NO-001
        /// DM/NO-034
        /// DM/NO-045
        /// and so on.
        /// An empty string returns an empty collection.
        /// </summary>
        /// <param name="summitCode"></param>
        /// <returns></returns>
        public BratavexDatabase GetBySummitCode(string summitCode)
        {
            // Returns nothing for null or empty input, because Contains("") would otherwise match
            // every summit.
            if (String.IsNullOrEmpty(summitCode))
            {
                return (new BratavexDatabase());
            }

            BratavexDatabase sotas = new BratavexDatabase();

            foreach (Summit item in this)
            {
                if (item.SummitCode.Contains(summitCode))
                {
                    sotas.Add((Summit)item.Clone());
                }
            }
            return sotas;
        }
        /// <summary>
        /// Gets all Summit associations of the actual Bratavex database collection.
        /// </summary>
        /// <returns></returns>
        public List<string> GetAssociations()
        {
            try
            {
                List<string> retVal = new List<string>();

                foreach (Summit item in this)
                {
                    if (!retVal.Contains(item.AssociationName))
                        retVal.Add(item.AssociationName);
                }
                return retVal;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<string>();
            }
        }
        /// <summary>
        /// Gets all regions of the association from the parameter of the complete 
        /// Bratavex database collection. Association is the name of the bratavex association
        /// for example Austria which have to be the same like in the summit list.
        /// So you have first to check the Summit Association names and then
        /// the regions.
        /// </summary>
        /// <param name="Association"></param>
        /// <returns></returns>
        public List<string> GetRegions(string Association)
        {
            try
            {
                List<string> retVal = new List<string>();

                foreach (Summit item in this)
                {
                    if (item.AssociationName == Association && !retVal.Contains(item.RegionName))
                        retVal.Add(item.RegionName);
                }
                return retVal;
            }
            catch
            {
                return new List<string>();
            }
        }
        /// <summary>
        /// Gets all regions of the Bratavex database collection.
        /// </summary>
        /// <returns></returns>
        public List<string> GetRegions()
        {
            try
            {
                List<string> retVal = new List<string>();

                foreach (Summit item in this)
                {
                    if (!retVal.Contains(item.RegionName))
                        retVal.Add(item.RegionName);
                }
                return retVal;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// An empty Association returns all summits and ignores Region. An empty Region returns
        /// every region of the given association. The result is a plain List&lt;Summit&gt;, not a
        /// BratavexDatabase.
        /// </summary>
        public List<Summit> GetSummit(string Association, string Region, bool historic)
        {
            try
            {
                List<Summit> retVal = new List<Summit>();

                foreach (Summit item in this)
                {
                    if (string.IsNullOrEmpty(Association) || (item.AssociationName == Association && (item.RegionName == Region || string.IsNullOrEmpty(Region))))
                    {
                        if (historic || (!historic && !(item.ValidTo < DateTime.UtcNow)))
                        {
                            retVal.Add((Summit)item.Clone());
                        }
                    }
                }
                return retVal;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<Summit>();
            }
        }

        /// <summary>
        /// Sets the Dxcc values in the bratavex database, values are from the xml configuration file
        /// </summary>
        /// <param name="associations"></param>
        public void  SetAssociations(Dictionary<string,string> associations)
        {
            try
            {
                string dxccs = string.Empty;

                foreach (Summit item in this)
                {
                    // Reset for each summit so the previous summit's mapping is not reused.
                    dxccs = string.Empty;

                    foreach (KeyValuePair<string, string> dictItem in associations)
                    {
                        if (item.AssociationName == dictItem.Key)
                        {
                            dxccs = dictItem.Value; break; 
                        }
                    }

                    if (string.IsNullOrEmpty(dxccs))
                    {
                        foreach (KeyValuePair<string, string> dictItem in associations)
                        {
                            if (item.AssociationName.StartsWith(dictItem.Key))
                            {
                                dxccs = dictItem.Value; break;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(dxccs) && !string.IsNullOrEmpty(dxccs))
                    {
                        foreach (string splitVal in dxccs.Split('|'))
                        {
                            // The per-part try means a Parse failure, such as a number beyond the
                            // Int32 range, skips only that part.
                            try
                            {
                                if (Functions.IsNumeric(splitVal))
                                    item.Dxcc.Add(Int32.Parse(splitVal));
                            }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }
    }

}
