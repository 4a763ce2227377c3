/*
 * Holds a radio's state: the frequencies of VFO A, VFO B and an undefined VFO, the operating mode,
 * and which VFO is selected for transmit and receive. GetTxFreq and GetRxFreq turn the selected
 * VFO into its frequency, Clear resets that state, and Clone makes a copy.
 */
namespace GalvoTra.BE
{
    using System;

    public class RadioInformations : ICloneable
    {
        public enum VFO
        {
            None,
            VfoUndefined,
            VfoA,
            VfoB
        }

        public string Mode = string.Empty;

        public string ModeForLog = string.Empty;

        public bool Updated = false;

        public decimal VfoA;
        public decimal VfoB;
        public decimal VfoUndefined;

        public VFO TxVfo = VFO.None;
        public VFO RxVfo = VFO.None;

        /// <summary>
        /// Returns the frequency of the VFO named by TxVfo; for example, TxVfo = VfoB returns VfoB,
        /// while None or any value outside the enum returns zero.
        /// </summary>
        public decimal GetTxFreq()
        {
            try
            {
                switch (TxVfo)
                {
                    case VFO.None:
                        return decimal.Zero;
                    case VFO.VfoA:
                        return VfoA;
                    case VFO.VfoB:
                        return VfoB;
                    case VFO.VfoUndefined:
                        return VfoUndefined;
                    default:
                        return decimal.Zero;
                }
            }
            catch
            {
                return decimal.Zero;
            }
        }

        public decimal GetRxFreq()
        {
            try
            {
                switch (RxVfo)
                {
                    case VFO.None:
                        return decimal.Zero;
                    case VFO.VfoA:
                        return VfoA;
                    case VFO.VfoB:
                        return VfoB;
                    case VFO.VfoUndefined:
                        return VfoUndefined;
                    default:
                        return decimal.Zero;
                }
            }
            catch
            {
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Updated is left unchanged here, so callers reset it on their own.
        /// </summary>
        public void Clear()
        {
            VfoA = decimal.Zero;
            VfoB = decimal.Zero;
            VfoUndefined = decimal.Zero;

            TxVfo = VFO.None;
            RxVfo = VFO.None;

            Mode = string.Empty;
            ModeForLog = string.Empty;
        }

        public object Clone()
        {
            // MemberwiseClone copies every field, and since they are all decimals, strings, a bool
            // or enums, the copy shares no mutable state.
            return MemberwiseClone() as RadioInformations;
        }
    }
}
