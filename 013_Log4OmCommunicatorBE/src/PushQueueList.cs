/*
 * Queues push notifications first in, first out, in the same way as EmailQueueList but without a
 * digest merge.
 */
using System;
using System.Collections.Generic;

namespace Log4OmCommunicator.BE
{
    [Serializable]
    [System.Runtime.Serialization.CollectionDataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class PushQueueList : List<PushQueue>
    {
        public PushQueueList()
        {
        }


        /// <summary>
        /// Removes only the first entry with this PushId. Returning at once avoids continuing a
        /// foreach over a list that was just changed, which would throw.
        /// </summary>
        public void RemovePush(Guid pushId)
        {
            foreach (var pushQueue in this)
            {
                if (pushQueue.PushId == pushId)
                {
                    Remove(pushQueue);
                    return;
                }
            }
        }

        /// <summary>
        /// Clones the front entry, removes the first entry sharing its PushId, and returns the
        /// clone. It returns null on an empty list or on any exception.
        /// </summary>
        public PushQueue GetNextPush()
        {
            try
            {
                if (this.Count > 0)
                {
                    PushQueue pq = this[0].Clone() as PushQueue;

                    foreach (var pushQueue in this)
                    {
                        if (pq.PushId == pushQueue.PushId)
                        {
                            Remove(pushQueue);
                            break;
                        }
                    }
                    return pq;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
