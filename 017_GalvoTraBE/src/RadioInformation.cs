/*
 * Holds a snapshot of a radio's state: frequencies for VFO A, VFO B and an unassigned VFO, the
 * mode in two forms, and which VFO is used for transmit and for receive. The getters turn the
 * selected VFO into a frequency, Clear resets the snapshot and Clone copies it.
 */
using System;

namespace GalvoTra.BE
{
    public class RadioInformation : ICloneable
    {
        public enum VFO
        {
            None,
            VfoUndefined,
            VfoA,
            VfoB
        }

        public bool Updated;
        public Decimal VfoA;
        public Decimal VfoB;
        public Decimal VfoUndefined;
        public string Mode = string.Empty;
        public string ModeForLog = string.Empty;
        public VFO TxVfo;
        public VFO RxVfo;

        /// <summary>
        /// Maps TxVfo to its frequency field; for example, TxVfo = VfoB returns VfoB. None or any
        /// value outside the enum returns 0, so 0 means no frequency is known.
        /// </summary>
        public decimal GetTxFreq()
        {
            try
            {
                switch (TxVfo)
                {
                    case VFO.None:
                        return 0;
                    case VFO.VfoA:
                        return VfoA;
                    case VFO.VfoB:
                        return VfoB;
                    case VFO.VfoUndefined:
                        return VfoUndefined;
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        public decimal GetRxFreq()
        {
            try
            {
                switch (RxVfo)
                {
                    case VFO.None:
                        return 0;
                    case VFO.VfoA:
                        return VfoA;
                    case VFO.VfoB:
                        return VfoB;
                    case VFO.VfoUndefined:
                        return VfoUndefined;
                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Resets every field except Updated, which keeps its value.
        /// </summary>
        public void Clear()
        {
            VfoA = 0;
            VfoB = 0;
            VfoUndefined = 0;
            TxVfo = VFO.None;
            RxVfo = VFO.None;
            Mode = string.Empty;
            ModeForLog = string.Empty;
        }

        #region ICloneable Members

        /// <summary>
        /// All fields are value types or strings, so the shallow copy is independent of the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone() as RadioInformation;
        }

        #endregion
    }
}
