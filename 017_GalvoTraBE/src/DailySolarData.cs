/*
 * Holds one day's solar activity figures as public fields, serializable as a data contract and
 * copyable through Clone.
 */
using System;
using System.Runtime.Serialization;
namespace GalvoTra.BE
{
	[DataContract(Namespace = "http//Log4OM/BE")]
	[Serializable]
	public class DailySolarData : ICloneable
	{
		[DataMember]
		public DateTime InformationDate = DateTime.MinValue;
		[DataMember]
		public double RadioFlux;
		[DataMember]
		public int SescSunspotNumber;
		[DataMember]
		public int SunspotArea;
		[DataMember]
		public int NewRegions;
		[DataMember]
		public int XRayFlareClassC;
		[DataMember]
		public int XRayFlareClassM;
		[DataMember]
		public int XRayFlareClassX;
		[DataMember]
		public int XRayFlareClassS;
		[DataMember]
		public int OpticalFlare1;
		[DataMember]
		public int OpticalFlare2;
		[DataMember]
		public int OpticalFlare3;
		[DataMember]
		public string XRayBackgroundFlux = string.Empty;
		/// <summary>
		/// MemberwiseClone gives a shallow copy; every field is a value type or a string, so the
		/// copy holds no reference to a mutable object.
		/// </summary>
		public virtual object Clone()
		{
			return base.MemberwiseClone() as DailySolarData;
		}
	}
}
