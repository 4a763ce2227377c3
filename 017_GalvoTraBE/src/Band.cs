/*
 * Describes one band: its name, the modes worked on it, and the status merged from those modes.
 * Worked counts as true once any mode is present.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable()]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class Band
	{
		
		private string bandName = string.Empty;
		private Modes theModes = new Modes();
        private StatusFields workedStatus = new StatusFields();

        
		[DataMember]
		public Modes TheModes
		{
			get { return theModes; }
			set { theModes = value; }
		}

        
        [DataMember]
		public string BandName
		{
			get { return bandName; }
			set { bandName = value; }
		}

        [DataMember]
        public bool Worked
        {
            // Only the presence of a mode counts here; the status stored on that mode is not
            // checked.
            get { return TheModes.Count > 0 ; }
        }

        [DataMember]
        public StatusFields WorkedStatus
        {
            get { return workedStatus; }
            set { workedStatus = value; }
        }

		public string GetModeNames()
		{
			string retString = string.Empty;
			foreach (Mode thisMode in theModes)
			{
				// Each name is followed by a comma and Trim removes only whitespace, so modes FT8
				// and CW give "FT8,CW,".
				retString = retString + thisMode.RadioModeName + ",";
			}
			return retString.Trim();
		}

		public Mode GetMode(string radioMode)
		{
			foreach (Mode thisMode in TheModes)
			{
				// Both sides are upper-cased and trimmed, so " cw" finds "CW". A miss returns a
				// new Mode that is not added to the band.
				if (thisMode.RadioModeName.ToUpper().Trim() == radioMode.ToUpper().Trim())
					return thisMode;
			}
			return new Mode();

		}
		public Modes GetModes(BandPlanEmissionTypeEnum emissionType)
		{
			Modes retModes = new Modes();
			foreach (Mode thisMode in TheModes)
			{
				// Contains skips entries already collected, so a mode present twice in TheModes is
				// returned once.
				if (thisMode.ModeType == emissionType && !retModes.Contains(thisMode))
					retModes.Add(thisMode);
			}
			return retModes;
		}

        public bool EmissionTypeWorked(BandPlanEmissionTypeEnum emissionType)
        {
            foreach (Mode thisMode in theModes)
            {
                if (thisMode.ModeType == emissionType)
                    return true;
            }
            return false;
        }

    }
}
