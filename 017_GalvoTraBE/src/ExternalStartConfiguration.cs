/*
 * Describes external programs to launch. Each entry has an Id, an Enabled flag, a file name, a
 * Parameters string, a Delay and an ExecuteBefore flag, and the list type holds several entries.
 * Cloning the list clones each entry in turn, so the copy's entries can be edited without touching
 * the original's.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GalvoTra.BE
{
	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class ExternalStartConfiguration : ICloneable
	{
	   #region Base Members

		private int id;
		private bool enabled;
		private string fileName = string.Empty;
		private string parameters = string.Empty;
		private int delay;
		private bool executeBefore;

		[DataMember()]
		public int Id
		{
			get{return id;}
			set{id=value;}
		}

		[DataMember()]
		public bool Enabled
		{
			get{return enabled;}
			set{enabled=value;}
		}

		[DataMember()]
		public string FileName
		{
			get{return fileName;}
			set{fileName=value;}
		}

		[DataMember()]
		public string Parameters
		{
			get{return parameters;}
			set{parameters=value;}
		}

		[DataMember()]
		public int Delay
		{
			get{return delay;}
			set{delay=value;}
		}

		[DataMember()]
		public bool ExecuteBefore
		{
			get{return executeBefore;}
			set{executeBefore=value;}
		}

		public object Clone()
		{
			return this.MemberwiseClone() as ExternalStartConfiguration;
		}
		#endregion
	}


	[System.Serializable]
	[CollectionDataContract(Namespace = "http//Log4OM/BE")]
	public class ExternalStartConfigurations : List<ExternalStartConfiguration>, ICloneable
	{
		#region Methods
		/// <summary>
		/// Any exception while copying makes this return a new empty list, never a partly filled
		/// one, so a failure loses every entry rather than some.
		/// </summary>
		public object Clone()
		{
			try
			{
				ExternalStartConfigurations cl = new ExternalStartConfigurations();
				foreach (ExternalStartConfiguration cs in this)
					cl.Add((ExternalStartConfiguration)cs.Clone());

				return cl;
			}
			catch
			{
				return new ExternalStartConfigurations();
			}
		}
		#endregion
	}

}
