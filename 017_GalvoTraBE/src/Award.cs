using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	/// <summary>
	/// Class representing award definition
	/// </summary>
	[Serializable()]
	[DataContract(Namespace="http//Log4OM/BE")]
	public class Award : System.ICloneable
	{
		/// <summary>
		/// Awarding authority
		/// </summary>
		private AwardSponsorEnum awardSponsor ;
		/// <summary>
		/// true if award is relative to the own station
		/// </summary>
        private bool autonomousAward = false;
		/// <summary>
		/// Award name
		/// </summary>
		private string awardName = string.Empty;
		/// <summary>
		/// Query parameters
		/// </summary>
		private QueryParameters awardSearchParameters = new QueryParameters();

        /// <summary>
        /// Award Code
        /// </summary>
        private string awardCode = string.Empty;

        /// <summary>
        /// Holds the award's bands as a single string, not as a list.
        /// </summary>
        private string band = string.Empty;

        private string adifValue = string.Empty;

		private string awardAlias = string.Empty;

		public Award()
		{}

		public override string ToString()
		{ 
			return awardName;
		}

		/// <summary>
		/// Colloquial Name
		/// </summary>
		[DataMember]
		public string AwardAlias
		{
			get
			{
				return awardAlias;
			}
			set
			{
				awardAlias = value;
			}
		}

		#region AwardProperties


        [DataMember()]
        public string AdifValue
        {
            get
            {
                return adifValue;
            }
            set
            {
                adifValue = value;
            }
        }
        /// <summary>
        /// Gets or Sets true if award is relative to the own station
        /// </summary>
        [DataMember()]
        public bool AutonomousAward
        {
            get
            {
                return autonomousAward;
            }
            set
            {
                autonomousAward = value;
            }
        }

		/// <summary>
		/// Gets or Sets award's bands
		/// </summary>
		[DataMember()]
		public string Band
		{
			get
			{
				return band;
			}
			set
			{
				band = value;
			}
		}
		/// <summary>
		/// Gets or Sets award code
		/// </summary>
		[DataMember()]
		public string AwardCode
		{
			get
			{
				return awardCode;
			}
			set
			{
				awardCode = value;
			}
		}

		/// <summary>
		/// Gets or Sets award query parameters
		/// </summary>
		[DataMember()]
		public QueryParameters AwardSearchParameters
		{
			get
			{
				return awardSearchParameters;
			}
			set
			{
				awardSearchParameters = value;
			}
		}
		/// <summary>
		/// Gets or Set awarding authority
		/// </summary>
		[DataMember()]
		public AwardSponsorEnum AwardSponsor
		{
			get
			{
				return awardSponsor;
			}
			set
			{
				awardSponsor = value;
			}
		}
		/// <summary>
		/// Gets or Sets award name
		/// </summary>
		[DataMember()]
		public string AwardName
		{
			get
			{
				return awardName;
			}
			set
			{
				awardName = value;
			}
		}
		
		/// <summary>
		/// Gets a value indicating if award definition is valid
		/// </summary>
		[DataMember()]
		public bool Valid
		{
			get
			{
				// An award counts as valid only when it has a non-empty code. The name, alias and
				// search parameters play no part. This throws if AwardCode was set to null.
				return awardCode.Length > 0;
			}
		}
		#endregion


		#region ICloneable Members

		/// <summary>
		/// This is a shallow copy. AwardSearchParameters stays the same object in both awards, so
		/// changing the criteria on the clone also changes the original.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone() as Award;
		}

		#endregion
	}
}
