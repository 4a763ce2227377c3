/*
 * Keeps pending emails first in, first out, and hands them out one at a time or merged by Header.
 * Entries are found by EmailId, not by reference. Each removal either ends its foreach at once or
 * runs in a backward for loop, so the list is never changed under a running enumerator.
 */
using System;
using System.Collections.Generic;

namespace Log4OmCommunicator.BE
{
    [Serializable]
    [System.Runtime.Serialization.CollectionDataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class EmailQueueList : List<EmailQueue>
    {
        public EmailQueueList()
        {
        }

        /// <summary>
        /// Removes only the first entry with this id; an unknown id changes nothing.
        /// </summary>
        public void RemoveEmail(Guid emailId)
        {
            foreach (var emailQueue in this)
            {
                if (emailQueue.EmailId == emailId)
                {
                    Remove(emailQueue);
                    return;
                }
            }
        }
               

        /// <summary>
        /// Clones the front entry, removes the first entry that has the clone's EmailId, and
        /// returns the clone. It returns null both for an empty list and on any exception.
        /// </summary>
        public EmailQueue GetNextEmail()
        {
            try
            {
                if (this.Count > 0)
                {
                    EmailQueue eq = this[0].Clone() as EmailQueue;

                    foreach (var emailQueue in this)
                    {
                        if (eq.EmailId == emailQueue.EmailId)
                        {
                            Remove(emailQueue);
                            break;
                        }
                    }
                    return eq;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Merges every entry whose Header equals the front entry's, in list order, then removes
        /// them all. Example: headers A, B, A with bodies x, y, z give the body x, separator, z,
        /// separator, and only B stays queued. The digest shares the front entry's Addresses list
        /// object.
        /// </summary>
        public EmailQueue GetEmailDigest()
        {
            try
            {
                if (this.Count > 0)
                {
                    var tempEmailQueue = new EmailQueue();
                    List<Guid> removeList = new List<Guid>();

                    tempEmailQueue.Header = this[0].Header;
                    tempEmailQueue.Addresses = this[0].Addresses;

                    foreach (var emailQueue in this)
                    {
                        if (emailQueue.Header == tempEmailQueue.Header)
                        {
                            tempEmailQueue.Body = tempEmailQueue.Body + emailQueue.Body + Environment.NewLine + "-------------------------------------------------------------" + Environment.NewLine;
                            removeList.Add(emailQueue.EmailId);
                        }
                    }
                    // Going backwards means a removal only shifts entries that were already
                    // checked.
                    for (int i = Count-1; i >= 0; i--)
                    {
                        if (removeList.Contains(this[i].EmailId))
                        {
                            RemoveEmail(this[i].EmailId);
                        }

                    }

                    return tempEmailQueue;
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
