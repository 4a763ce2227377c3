/*
 * Records one call with optional Start and End times, both null until set. Clone makes a
 * MemberwiseClone copy, and since the fields are a string and nullable DateTime values, the copy
 * is independent of the original.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class InvalidOperation : ICloneable
	{
		private string call = string.Empty;
		DateTime? start;
		DateTime? end;

		public InvalidOperation()
		{
			
		}


		public virtual object Clone()
		{
			return this.MemberwiseClone() as InvalidOperation;
		}
		#region Base Members

		[DataMember()]
		public DateTime? End
		{
			get{return end;}
			set{end=value;}
		}

		[DataMember()]
		public DateTime? Start
		{
			get{return start;}
			set{start=value;}
		}
		
		[DataMember()]
		public string Call
		{
			get{return call;}
			set{call=value;}
		}

		#endregion
	}
}
