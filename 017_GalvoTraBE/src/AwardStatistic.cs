using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	/// <summary>
	/// Class representing a particular award statistic
	/// </summary>
	[Serializable()]
	[DataContract(Namespace="http//Log4OM/BE")]
	public class AwardStatistic : IComparable, System.ICloneable 
	{
		/// <summary>
		/// Identify if Award stat is valid
		/// </summary>
		private bool valid;
		/// <summary>
		/// Award statistic Key
		/// </summary>
		private string key = string.Empty;
		/// <summary>
		/// Award statistic Description
		/// </summary>
		private string description = string.Empty;
		/// <summary>
		/// Awarded Bands
		/// </summary>
		private Bands theBands = new Bands();
		/// <summary>
		/// Status
		/// </summary>
		private StatusFields workedStatus = new StatusFields();

		public AwardStatistic()
		{
		}

		public AwardStatistic(string externalkey, string externaldescription)
		{
			// Keys are stored upper-cased and trimmed, so " k1ab " becomes "K1AB". The Key setter
			// applies no such normalizing, and a null key throws here.
			key = externalkey.ToUpper().Trim();
			description = externaldescription;
		}

		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy. TheBands and WorkedStatus are shared with the original, so
		/// adding a band to the clone also adds it to the original.
		/// </summary>
		public virtual object Clone()
		{
			return MemberwiseClone() as AwardStatistic;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// This cast runs before the type check, so a wrong type throws InvalidCastException
			// and the ArgumentException below is never reached. A null argument passes the cast,
			// fails the check, and ends in the ArgumentException.
			AwardStatistic theAwardStatistic = (AwardStatistic) obj;
			if(obj is AwardStatistic)
			{
				// Sorting is by Key alone, using culture-sensitive string comparison.
				return this.Key.CompareTo((obj as AwardStatistic).Key);
			}
			else
			{
				throw new System.ArgumentException("Error: Comparison Object Not AwardStatistic");
			}
		}
		#endregion

		public override string ToString()
		{
			return this.Description;
		}

		/// <summary>
		/// Returns if a band is available for the searched award
		/// </summary>
		/// <param name="band"></param>
		/// <returns></returns>
		public bool BandWorked(string band)
		{
			// Band names are matched without regard to case, so "20m" matches "20M". The first
			// match ends the search, and a null band throws.
			foreach (Band b in this.TheBands)
			{
				if(b.BandName.ToUpper() == band.ToUpper())
				{
					return true;
				}
			}
			return false;
		}

		public Band GetBand(string band)
		{
			foreach (Band b in this.theBands)
			{
				if(b.BandName.ToUpper() == band.ToUpper())
				{
					return b;
				}
			}
			// If no band matches, this returns a new empty Band instead of null. Callers cannot
			// tell that it was not found unless they check BandWorked first, and the new Band is
			// not added to TheBands.
			return new Band();
		}

		#region AwardStatisticFields
		/// <summary>
		/// Gets or sets flag indicating is the statistic is valid
		/// </summary>
		[DataMember()]
		public bool Valid
		{
			get
			{
				return valid;
			}
			set
			{
				valid = value;
			}
		}

		/// <summary>
		/// Gets or sets AwardStatistic description
		/// </summary>
		[DataMember()]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		/// <summary>
		/// Gets or sets bands list for the selected AwardStatistic
		/// </summary>
		[DataMember()]
		public Bands TheBands
		{
			get
			{
				return theBands;
			}
			set
			{
				theBands = value;
			}
		}

		/// <summary>
		/// Gets or sets AwardStatistic uniq key
		/// </summary>
		[DataMember()]
		public string Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}
		/// <summary>
		/// Gets a value indicating if at least one band is in the Bands list
		/// </summary>
		[DataMember()]
		public bool Worked
		{
			// Worked depends only on whether the list holds any entries, not on the Valid flag or
			// WorkedStatus.
			get
			{
				return theBands.Count > 0;
			}
			private set
			{
				// Worked is derived from TheBands, so a deserialized value is ignored.
			}
		}

		/// <summary>
		/// Gets or set an object holding the status for the search award
		/// </summary>
		[DataMember()]
		public StatusFields	WorkedStatus
		{
			get
			{
				return this.workedStatus;
			}
			set
			{
				this.workedStatus = value;
			}
		}
		#endregion


	}
}
