/*
 * Event data carrying a text message and the name of the method that raised it.
 */
using System;
using System.Runtime.Serialization;
namespace GalvoTra.BE
{
	[DataContract(Namespace = "http//Log4OM/BE")]
	[Serializable]
	public class CustomEventArgs : EventArgs
	{
		public string Message;
		public string CallingMethod;
		public CustomEventArgs()
		{
		}
	}
}
