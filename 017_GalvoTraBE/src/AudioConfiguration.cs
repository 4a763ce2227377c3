using System;
using System.Runtime.Serialization;

using System.Collections.Generic;

namespace GalvoTra.BE
{
	/// <summary>
	/// Class representing audio configuration
	/// </summary>
	[DataContract(Namespace="http//Log4OM/BE")]
	[Serializable()]
	public class AudioConfiguration : ICloneable
	{
		private string micInFromRadio = string.Empty;
		private string speakerToRadio = string.Empty;
		private string callsignRecDevice = string.Empty;
		private string callsignPlayDevice = string.Empty;		
		/// <summary>
		/// -1 means no device has been chosen yet; the matching name field starts as an empty
		/// string.
		/// </summary>
		private int callsignPlayDeviceId = -1;
		private int micInFromRadioId = -1;
		private int speakerToRadioId = -1;
		private int callsignRecDeviceId = -1;
		private Dictionary<int, String> audioFileDictionary = new Dictionary<int, string>();
		/// <summary>
		/// Audio files by id
		/// </summary>
		[DataMember]
		public Dictionary<int, String> AudioFileDictionary
		{
			get
			{
				return audioFileDictionary;
			}
			set
			{
				audioFileDictionary = value;
			}
		}
		[DataMember]
		public int CallsignPlayDeviceId
		{
			get
			{
				return callsignPlayDeviceId;
			}
			set
			{
				callsignPlayDeviceId = value;
			}
		}
		[DataMember]
		public string CallsignPlayDevice
		{
			get
			{
				return callsignPlayDevice;
			}
			set
			{
				callsignPlayDevice = value;
			}
		}
		[DataMember]
		public int CallsignRecDeviceId
		{
			get
			{
				return callsignRecDeviceId;
			}
			set
			{
				callsignRecDeviceId = value;
			}
		}
		[DataMember]
		public int SpeakerToRadioId
		{
			get
			{
				return speakerToRadioId;
			}
			set
			{
				speakerToRadioId = value;
			}
		}
		[DataMember]
		public int MicInFromRadioId
		{
			get
			{
				return micInFromRadioId;
			}
			set
			{
				micInFromRadioId = value;
			}
		}
		[DataMember]
		public string CallsignRecDevice
		{
			get
			{
				return callsignRecDevice;
			}
			set
			{
				callsignRecDevice = value;
			}
		}
		/// <summary>
		/// Speaker Audio Device Name
		/// </summary>
		[DataMember]
		public string SpeakerToRadio
		{
			get
			{
				return speakerToRadio;
			}
			set
			{
				speakerToRadio = value;
			}
		}

		/// <summary>
		/// Microphone Audio Device Name
		/// </summary>
		[DataMember]
		public string MicInFromRadio
		{
			get
			{
				return micInFromRadio;
			}
			set
			{
				micInFromRadio = value;
			}
		}
		#region ICloneable Members

		/// <summary>
		/// Device names and ids are copied as they are, and the copy gets its own audio file
		/// dictionary holding the same entries as the original.
		/// </summary>
		public object Clone()
		{
			AudioConfiguration ac = this.MemberwiseClone() as AudioConfiguration;

			// Without this line the clone and the original would share one dictionary, so changes
			// through one would show in the other.
			ac.audioFileDictionary = audioFileDictionary == null ? new Dictionary<int, string>() : new Dictionary<int, string>(audioFileDictionary);

			return ac;
		}

		#endregion
	}
}
