using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Worked and confirmation state of a reference per mode group; Mixed is all modes together.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class StatusFields
    {
        [DataMember]
        public StatusItem Phone { get; set; } = new StatusItem();

        [DataMember]
        public StatusItem Cw { get; set; } = new StatusItem();

        [DataMember]
        public StatusItem Digital { get; set; } = new StatusItem();

        /// <summary>
        /// The best state of Phone, Cw and Digital, built anew on each read.
        /// </summary>
        public StatusItem Mixed
        {
            get
            {
                var mixed = new StatusItem();
                mixed.Merge(Phone);
                mixed.Merge(Cw);
                mixed.Merge(Digital);
                return mixed;
            }
        }

        public bool Worked
        {
            get { return Mixed.Worked; }
        }

        public bool QslConfirmed
        {
            get { return Mixed.QslConfirmed; }
        }

        public bool EqslConfirmed
        {
            get { return Mixed.EqslConfirmed; }
        }

        public bool LotwConfirmed
        {
            get { return Mixed.LotwConfirmed; }
        }

        public bool LotwAndQslConfirmed
        {
            get { return Mixed.LotwAndQslConfirmed; }
        }

        public ReceivedStatusEnum QslRcvdStatus
        {
            get { return Mixed.QslRcvdStatus; }
        }

        public ReceivedStatusEnum QslAndLotwRcvdStatus
        {
            get { return Mixed.QslAndLotwRcvdStatus; }
        }

        /// <summary>
        /// Takes in another reference's state (a mode into its band, a band into its
        /// reference): each state keeps the better value.
        /// </summary>
        public void Merge(StatusFields other)
        {
            Phone.Merge(other.Phone);
            Cw.Merge(other.Cw);
            Digital.Merge(other.Digital);
        }
    }
}
