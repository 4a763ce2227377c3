/*
 * A serializable list of daily solar records, plus a current record and the time the series was
 * last updated.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace GalvoTra.BE
{
	[CollectionDataContract(Namespace = "http//Log4OM/BE")]
	[Serializable]
	public class DailySolarDataSeries : List<DailySolarData>
	{
		public DailySolarData ActualSolarData = new DailySolarData();
		[DataMember]
		public DateTime UpdateTime = DateTime.MinValue;
	}
}
