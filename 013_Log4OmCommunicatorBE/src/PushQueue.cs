/*
 * Carries one queued push notification: a Guid identity, a header and a body, plus a Priority and
 * a NotificationType from Growl.Connector. PushQueueList queues these and finds them by PushId, so
 * the clone handed out by GetNextPush is matched to its original through this Guid.
 */
using Growl.Connector;
using System;
using System.Runtime.Serialization;

namespace Log4OmCommunicator.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OmCommunicator/BE")]
    public class PushQueue : ICloneable
    {
        #region Members
        /// <summary>
        /// Both start at their type's default value, and nothing in this class assigns them except
        /// the setters.
        /// </summary>
        private Priority notificationPriority;
        private NotificationType notificationType;
        /// <summary>
        /// Each new instance draws its own Guid, and that Guid is the identity used for lookup and
        /// removal.
        /// </summary>
        private Guid pushId = System.Guid.NewGuid();
        private string header = String.Empty;
        private string body = String.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PushQueue"/> class.
        /// </summary>
        public PushQueue()
        {
        }
        #endregion

        #region Public Properties
        [DataMember]
        public Priority NotificationPriority
        {
            get
            {
                return notificationPriority;
            }
            set
            {
                notificationPriority = value;
            }
        }

        [DataMember]
        public NotificationType NotificationType
        {
            get
            {
                return notificationType;
            }
            set
            {
                notificationType = value;
            }
        }

        [DataMember]
        public Guid PushId
        {
            get
            {
                return pushId;
            }
            set
            {
                pushId = value;
            }
        }

        [DataMember]
        public string Body
        {
            get
            {
                return body;
            }
            set
            {
                body = value;
            }
        }

        [DataMember]
        public string Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Shallow copy: the clone keeps the same PushId and shares any reference-typed member with
        /// the original. Header and body are strings, so sharing them cannot change either copy.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
