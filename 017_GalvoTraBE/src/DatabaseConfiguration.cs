/*
 * Holds the settings needed to reach one database: its type, a file path, a server address and
 * port, a user name, a password and a database name, all exposed as data-contract members. The
 * strings start empty and the port starts at zero. Clone returns a MemberwiseClone copy with its
 * own field values.
 */
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	[System.Serializable]
	[DataContract(Namespace = "http//Log4OM/BE")]
	public class DatabaseConfiguration : ICloneable 
	{
		#region Base Members

		private string path = string.Empty;
		private string address = string.Empty;
		private string user = string.Empty;
		private string password = string.Empty;
		private string databaseName = string.Empty;
		private DatabaseTypes databaseType;
		private int port;

		[DataMember()]
		public string DatabaseName
		{
			get{return databaseName;}
			set{databaseName=value;}
		}

		[DataMember()]
		public string Password
		{
			get{return password;}
			set{password=value;}
		}

		[DataMember()]
		public string User
		{
			get{return user;}
			set{user=value;}
		}

		[DataMember()]
		public int Port
		{
			get{return port;}
			set{port=value;}
		}

		[DataMember()]
		public string Address
		{
			get{return address;}
			set{address=value;}
		}

		[DataMember()]
		public string Path
		{
			get{return path;}
			set{path=value;}
		}

		[DataMember()]
		public DatabaseTypes DatabaseType
		{
			get{return databaseType;}
			set{databaseType=value;}
		}

		public object Clone()
		{
			// MemberwiseClone creates an object of this same runtime type, so the as-cast never
			// yields null.
			return this.MemberwiseClone() as DatabaseConfiguration;
        }
        #endregion
    }
}
