/*
 * Describes an exception entry for one call: the entity it maps to, the Adif, Cqz and Ituz
 * numbers, a continent string, coordinates and an optional Start/End window. ToString builds a
 * one-line summary from the call, the entity and the numbers, and adds whichever of Start and End
 * are set. Clone returns a MemberwiseClone copy.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class ExceptionRecord : ICloneable
	{
		private string call = string.Empty;
		private string entity = string.Empty;
		private int adif;
		private int cqz;
		private int ituz;
		private string cont = string.Empty;
		private double longitude;
		private double latitude;
		/// <summary>
		/// A null Start or End is a normal state, and ToString leaves an unset bound out of the
		/// text instead of printing it empty.
		/// </summary>
		DateTime? start;
		DateTime? end;

		public ExceptionRecord()
		{
		}

		public virtual object Clone()
		{
			return this.MemberwiseClone() as ExceptionRecord;
		}

		public override string ToString()
		{
			try
			{
				// Example: Call "A", Entity "B", Adif 1, Cqz 2, Ituz 3 and only End set gives "A -
				// B - 1 - 2 - 3 - " followed by End in the default DateTime format. With both set,
				// Start is written before End.
				if (!start.HasValue && !end.HasValue)
				{
					return this.call + " - " + entity + " - " + this.adif + " - " + this.cqz + " - " + this.ituz;
				}
				else if (!start.HasValue && end.HasValue)
				{
					return this.call + " - " + entity + " - " + this.adif + " - " + this.cqz + " - " + this.ituz + " - " + end;
				}
				else if (start.HasValue && !end.HasValue)
				{
					return this.call + " - " + entity + " - " + this.adif + " - " + this.cqz + " - " + this.ituz + " - " + start;
				}
				else
				{
					return this.call + " - " + entity + " - " + this.adif + " - " + this.cqz + " - " + this.ituz + " - " + start + " - " + end;
				}
			}
			catch
			{
				return this.call + " - " + entity;
			}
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
		public double Latitude
		{
			get{return latitude;}
			set{latitude=value;}
		}

		[DataMember()]
		public double Longitude
		{
			get{return longitude;}
			set{longitude=value;}
		}

		[DataMember()]
		public string Cont
		{
			get{return cont;}
			set{cont=value;}
		}

		[DataMember()]
		public int Cqz
		{
			get{return cqz;}
			set{cqz=value;}
		}

		[DataMember()]
		public int Adif
		{
			get{return adif;}
			set{adif=value;}
		}

		[DataMember()]
		public string Entity
		{
			get{return entity;}
			set{entity=value;}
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
