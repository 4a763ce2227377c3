using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// QSL, eQSL and LoTW state of one reference in one mode group. Each state only moves to a
    /// lower (better) enum value; a new item holds Unworked everywhere.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class StatusItem
    {
        [DataMember]
        public ReceivedStatusEnum QslRcvdStatus { get; set; } = ReceivedStatusEnum.Unworked;

        [DataMember]
        public ReceivedStatusEnum EqslRcvdStatus { get; set; } = ReceivedStatusEnum.Unworked;

        [DataMember]
        public ReceivedStatusEnum LotwRcvdStatus { get; set; } = ReceivedStatusEnum.Unworked;

        [DataMember]
        public SentStatusEnum QslSentStatus { get; set; } = SentStatusEnum.Unworked;

        [DataMember]
        public SentStatusEnum EqslSentStatus { get; set; } = SentStatusEnum.Unworked;

        [DataMember]
        public SentStatusEnum LotwSentStatus { get; set; } = SentStatusEnum.Unworked;

        /// <summary>
        /// The better of the paper QSL and LoTW states: the two that count for awards.
        /// </summary>
        public ReceivedStatusEnum QslAndLotwRcvdStatus
        {
            get { return Min(QslRcvdStatus, LotwRcvdStatus); }
        }

        public bool Worked
        {
            get { return Min(Min(QslRcvdStatus, EqslRcvdStatus), LotwRcvdStatus) <= ReceivedStatusEnum.Worked; }
        }

        public bool QslConfirmed
        {
            get { return QslRcvdStatus <= ReceivedStatusEnum.Confirmed; }
        }

        public bool EqslConfirmed
        {
            get { return EqslRcvdStatus <= ReceivedStatusEnum.Confirmed; }
        }

        public bool LotwConfirmed
        {
            get { return LotwRcvdStatus <= ReceivedStatusEnum.Confirmed; }
        }

        public bool LotwAndQslConfirmed
        {
            get { return QslAndLotwRcvdStatus <= ReceivedStatusEnum.Confirmed; }
        }

        /// <summary>
        /// Keeps, for each state, the better of this item's and the other's.
        /// </summary>
        public void Merge(StatusItem other)
        {
            QslRcvdStatus = Min(QslRcvdStatus, other.QslRcvdStatus);
            EqslRcvdStatus = Min(EqslRcvdStatus, other.EqslRcvdStatus);
            LotwRcvdStatus = Min(LotwRcvdStatus, other.LotwRcvdStatus);
            QslSentStatus = Min(QslSentStatus, other.QslSentStatus);
            EqslSentStatus = Min(EqslSentStatus, other.EqslSentStatus);
            LotwSentStatus = Min(LotwSentStatus, other.LotwSentStatus);
        }

        private static ReceivedStatusEnum Min(ReceivedStatusEnum a, ReceivedStatusEnum b)
        {
            return a < b ? a : b;
        }

        private static SentStatusEnum Min(SentStatusEnum a, SentStatusEnum b)
        {
            return a < b ? a : b;
        }
    }
}
