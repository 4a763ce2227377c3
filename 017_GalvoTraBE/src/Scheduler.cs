/*
 * Records an interval and a last update time for each scheduler id; AddSchedule replaces any entry
 * with the same id, so each id appears once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class Scheduler
    {
        private string schedulerId = String.Empty;
        private int schedulerInterval = -1;
        private DateTime lastUpdate = DateTime.MinValue; 

        public Scheduler() 
        { 
        }
        [DataMember]
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }
        [DataMember]
        public int SchedulerInterval
        {
            get { return schedulerInterval; }
            set { schedulerInterval = value; }
        }
        [DataMember]
        public string SchedulerId
        {
            get { return schedulerId; }
            set { schedulerId = value; }
        }
       
    }
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class SchedulerList : List<Scheduler>
    {
        public SchedulerList()
        { }
        public void AddSchedule(Scheduler scheduler)
        {
            try
            {
                foreach (Scheduler sch in this)
                {
                    if (sch.SchedulerId == scheduler.SchedulerId)
                    {
                        // Breaking right after Remove is required, because continuing the foreach
                        // over the modified list would throw InvalidOperationException.
                        this.Remove(sch);
                        break;
                    }
                }
            }
            catch { }

            // The new schedule is always appended, so a replaced id moves to the end of the list.
            this.Add(scheduler);
        }
        public Scheduler GetById(string schedulerId)
        {
            foreach (Scheduler sch in this)
            {
                if (sch.SchedulerId == schedulerId)
                    return sch;
            }
            // An unknown id yields a fresh default Scheduler with that id, which is not added to
            // the list; callers must pass it to AddSchedule to keep it.
            return new Scheduler() { SchedulerId = schedulerId };
        }
    }
}
