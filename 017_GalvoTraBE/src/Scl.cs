using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Holds two callsign lists, Items and ActualItems. Each has its own lookups, and Merge appends
    /// to both.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Scl
    {
        private string lastUpdate = string.Empty;
        private SCLItems items = new SCLItems();
        private SCLItems actualItems = new SCLItems();


        public Scl()
        {

        }
        [DataMember]
        public SCLItems ActualItems
        {
            get 
            { 
                return actualItems; 
            }
            set
            { 
                actualItems = value; 
            }
        }
        [DataMember]
        public string LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }
        [DataMember]
        public SCLItems Items
        {
            get
            {
                return items;
            }
            set { items = value; }
        }

        /// <summary>
        /// Return a Collection with each item matched with the parameters.
        /// If there is a valid period between the parameter date and the valid start 
        /// and end date for the callsign it will set that item as valid.
        /// </summary>
        /// <param name="callsign"></param>
        /// <param name="date"></param>
        /// <returns> A SCL Collection with each item matched with the parameters </returns>
        public SCLItems GetByCallsign(string callsign, DateTime date)
        {
            SCLItems retVal = new SCLItems();

            for (int i=0; i < items.Count; i++)
            {
                if (callsign == items[i].Callsign)
                {
                    if (items[i].StartDate <= date.Date && items[i].EndDate >= date.Date)
                        items[i].Valid = true;
                    else
                        items[i].Valid = false;
                    retVal.Add(items[i]);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Return a Collection with each item matched with the parameters.
        /// If there is a valid period between the Actual UTC date and the valid start 
        /// and end date for the callsign it will set that item as valid.
        /// </summary>
        /// <param name="callsign"></param>
        /// <returns> A SCL Collection with each item matched with the parameters </returns>
        public SCLItems GetByCallsign(string callsign)
        {
            SCLItems retVal = new SCLItems();

            for (int i = 0; i < items.Count; i++)
            {
                if (callsign == items[i].Callsign)
                {
                    if (items[i].StartDate <= DateTime.UtcNow.Date && items[i].EndDate >= DateTime.UtcNow.Date)
                        items[i].Valid = true;
                    else
                        items[i].Valid = false;
                    retVal.Add(items[i]);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Return a Collection with each item matched with the parameters.
        /// If there is a valid period between the parameter date and the valid start 
        /// and end date for the callsign it will set that item as valid.
        /// </summary>
        /// <param name="callsign"></param>
        /// <param name="date"></param>
        /// <returns> A SCL Collection with each item matched with the parameters </returns>
        public SCLItems GetActualByCallsign(string callsign, DateTime date)
        {
            SCLItems retVal = new SCLItems();

            for (int i = 0; i < actualItems.Count; i++)
            {
                if (callsign == actualItems[i].Callsign)
                {
                    if (actualItems[i].StartDate <= date.Date && actualItems[i].EndDate >= date.Date)
                        actualItems[i].Valid = true;
                    else
                        actualItems[i].Valid = false;
                    retVal.Add(actualItems[i]);
                }
            }

            return retVal;
        }
        /// <summary>
        /// Return a Collection with each item matched with the parameters.
        /// If there is a valid period between the Actual UTC date and the valid start 
        /// and end date for the callsign it will set that item as valid.
        /// </summary>
        /// <param name="callsign"></param>
        /// <returns> A SCL Collection with each item matched with the parameters </returns>
        public SCLItems GetActualByCallsign(string callsign)
        {
            SCLItems retVal = new SCLItems();

            for (int i = 0; i < actualItems.Count; i++)
            {
                if (callsign == actualItems[i].Callsign)
                {
                    if (actualItems[i].StartDate <= DateTime.UtcNow.Date && actualItems[i].EndDate >= DateTime.UtcNow.Date)
                        actualItems[i].Valid = true;
                    else
                        actualItems[i].Valid = false;
                    retVal.Add(actualItems[i]);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Return a Collection of the actual Dxpeditions for the actual
        /// actual UTC date.
        /// More than one Dxpedition can be valid and different for each Worked
        /// station!
        /// </summary>
        /// <returns> The list of the actual Dxpeditions </returns>
        public SCLItems GetActual()
        {
            SCLItems retVal = new SCLItems();

            for (int i = 0; i < actualItems.Count; i++)
            {
                if (actualItems[i].StartDate <= DateTime.UtcNow.Date)
                {
                    if (actualItems[i].EndDate >= DateTime.UtcNow.Date)
                    {
                        actualItems[i].Valid = true;
                        retVal.Add(actualItems[i]);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Merges the Scl upd File to the in memory instance of the Scl File
        /// </summary>
        /// <param name="mergingScl"></param>
        public void Merge(Scl mergingScl)
        {
            try
            {
                foreach(SCLItem item in mergingScl.items)
                {
                    items.Add((SCLItem)item.Clone());
                }
                foreach (SCLItem item in mergingScl.actualItems)
                {
                    actualItems.Add((SCLItem)item.Clone());
                }
            }
            catch
            { }
        }
    }
}
