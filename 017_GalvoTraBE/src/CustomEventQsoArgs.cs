/*
 * Event data carrying a QSO object and the name of the method that raised it.
 */
using System;
using System.Runtime.Serialization;
namespace GalvoTra.BE
{
	[DataContract(Namespace = "http//Log4OM/BE")]
	[Serializable]
	public class CustomEventQsoArgs : EventArgs
	{
		public QSO qso;
		public string CallingMethod;
		public CustomEventQsoArgs()
		{
		}
	}
}
