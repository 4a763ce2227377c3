// Stand-in for the OmniRig COM rig-control server (not served; a host program that drives radios,
// so it is not rebuilt). OmniRigX holds two rigs that keep what the code sets (frequencies, mode,
// TX, split, VFO) and report it back, as a radio answering without delay would; Rig1 is online,
// Rig2 not configured. Sinks attach through the COM connection-point interfaces, as
// GalvoTra.BL.OmniRigManagement does, and get ParamsChange after each write that changes a value. Written from its
// callers only; the enumeration values are this stand-in's own.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace OmniRig
{
    /// <summary>Rig parameters; each is one bit, so a set of them is an int mask.</summary>
    [Flags]
    public enum RigParamX
    {
        PM_UNKNOWN = 1 << 0,
        PM_FREQ = 1 << 1,
        PM_FREQA = 1 << 2,
        PM_FREQB = 1 << 3,
        PM_VFOAA = 1 << 4,
        PM_VFOAB = 1 << 5,
        PM_VFOBA = 1 << 6,
        PM_VFOBB = 1 << 7,
        PM_VFOA = 1 << 8,
        PM_VFOB = 1 << 9,
        PM_SPLITON = 1 << 10,
        PM_SPLITOFF = 1 << 11,
        PM_RX = 1 << 12,
        PM_TX = 1 << 13,
        PM_CW_U = 1 << 14,
        PM_CW_L = 1 << 15,
        PM_SSB_U = 1 << 16,
        PM_SSB_L = 1 << 17,
        PM_DIG_U = 1 << 18,
        PM_DIG_L = 1 << 19,
        PM_AM = 1 << 20,
        PM_FM = 1 << 21
    }

    public enum RigStatusX
    {
        ST_NOTCONFIGURED,
        ST_DISABLED,
        ST_NOTRESPONDING,
        ST_ONLINE
    }

    /// <summary>The events a sink receives from the server.</summary>
    public interface IOmniRigXEvents
    {
        void VisibleChange();
        void RigTypeChange(int RigNumber);
        void StatusChange(int RigNumber);
        void ParamsChange(int RigNumber, int Params);
        void CustomReply(int RigNumber, object Ob1, object Ob2);
    }

    public class OmniRigX : IConnectionPointContainer, IConnectionPoint
    {
        private readonly Dictionary<int, IOmniRigXEvents> sinks = new Dictionary<int, IOmniRigXEvents>();
        private int nextCookie = 1;

        public OmniRigX()
        {
            Rig1 = new RigX(this, 1, RigStatusX.ST_ONLINE);
            Rig2 = new RigX(this, 2, RigStatusX.ST_NOTCONFIGURED);
        }

        public RigX Rig1 { get; }

        public RigX Rig2 { get; }

        /// <summary>The server's settings dialog; the stand-in has none and only keeps the flag.</summary>
        public bool DialogVisible { get; set; }

        /// <summary>Tells every attached sink, off the caller's thread, that params of a rig changed.</summary>
        internal void RaiseParamsChange(int rigNumber, RigParamX param)
        {
            List<IOmniRigXEvents> targets;
            lock (sinks)
            {
                targets = new List<IOmniRigXEvents>(sinks.Values);
            }
            foreach (IOmniRigXEvents sink in targets)
            {
                ThreadPool.QueueUserWorkItem(_ => sink.ParamsChange(rigNumber, (int)param));
            }
        }

        #region Connection point

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IOmniRigXEvents).GUID)
            {
                throw new COMException("No such connection point", unchecked((int)0x80040200));
            }
            ppCP = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(IOmniRigXEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks)
            {
                pdwCookie = nextCookie++;
                sinks.Add(pdwCookie, (IOmniRigXEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                sinks.Remove(dwCookie);
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>One rig. Frequencies are in Hz.</summary>
    public class RigX
    {
        private const RigParamX Settable = RigParamX.PM_FREQ | RigParamX.PM_FREQA | RigParamX.PM_FREQB |
            RigParamX.PM_VFOAA | RigParamX.PM_VFOAB | RigParamX.PM_VFOBA | RigParamX.PM_VFOBB |
            RigParamX.PM_SPLITON | RigParamX.PM_SPLITOFF | RigParamX.PM_RX | RigParamX.PM_TX |
            RigParamX.PM_CW_U | RigParamX.PM_CW_L | RigParamX.PM_SSB_U | RigParamX.PM_SSB_L |
            RigParamX.PM_DIG_U | RigParamX.PM_DIG_L | RigParamX.PM_AM | RigParamX.PM_FM;

        private readonly OmniRigX owner;
        private readonly int number;
        private int freqA;
        private int freqB;
        private RigParamX mode = RigParamX.PM_UNKNOWN;
        private RigParamX tx = RigParamX.PM_RX;
        private RigParamX split = RigParamX.PM_SPLITOFF;
        private RigParamX vfo = RigParamX.PM_VFOAA;

        internal RigX(OmniRigX owner, int number, RigStatusX status)
        {
            this.owner = owner;
            this.number = number;
            Status = status;
        }

        public RigStatusX Status { get; }

        public int ReadableParams => (int)Settable;

        public int WriteableParams => (int)Settable;

        public bool IsParamWriteable(RigParamX param)
        {
            return (WriteableParams & (int)param) != 0;
        }

        /// <summary>The frequency of the VFO that receives; writing it tunes that VFO.</summary>
        public int Freq
        {
            get => ReceivesOnB ? freqB : freqA;
            set
            {
                if (ReceivesOnB) Set(ref freqB, value, RigParamX.PM_FREQ); else Set(ref freqA, value, RigParamX.PM_FREQ);
            }
        }

        public int FreqA
        {
            get => freqA;
            set => Set(ref freqA, value, RigParamX.PM_FREQA);
        }

        public int FreqB
        {
            get => freqB;
            set => Set(ref freqB, value, RigParamX.PM_FREQB);
        }

        public RigParamX Mode
        {
            get => mode;
            set => Set(ref mode, value, value);
        }

        public RigParamX Tx
        {
            get => tx;
            set => Set(ref tx, value, value);
        }

        public RigParamX Split
        {
            get => split;
            set => Set(ref split, value, value);
        }

        /// <summary>PM_VFOAA, PM_VFOAB, PM_VFOBA or PM_VFOBB: the receive and transmit VFOs.</summary>
        public RigParamX Vfo
        {
            get => vfo;
            set => Set(ref vfo, value, value);
        }

        public int GetRxFrequency()
        {
            return Freq;
        }

        /// <summary>The transmit VFO's frequency: the second VFO of Vfo, or the other one with split on.</summary>
        public int GetTxFrequency()
        {
            bool onB = vfo == RigParamX.PM_VFOAB || vfo == RigParamX.PM_VFOBB || vfo == RigParamX.PM_VFOB;
            if (split == RigParamX.PM_SPLITON)
            {
                onB = !ReceivesOnB;
            }
            return onB ? freqB : freqA;
        }

        /// <summary>Stores a value; like a radio, the rig reports only a real change.</summary>
        private void Set<T>(ref T field, T value, RigParamX param)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                owner.RaiseParamsChange(number, param);
            }
        }

        private bool ReceivesOnB => vfo == RigParamX.PM_VFOBA || vfo == RigParamX.PM_VFOBB || vfo == RigParamX.PM_VFOB;
    }
}
