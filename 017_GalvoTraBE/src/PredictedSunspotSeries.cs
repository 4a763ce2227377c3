/*
 * An ordered list of predicted sunspot entries plus the time the series was updated, which
 * defaults to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Sunspot predicted series.
    /// </summary>
    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class PredictedSunspotSeries : List<PredictedSunspot>
    {
        #region Members

        [DataMember()]
        public DateTime UpdateTime = DateTime.MinValue;

        #endregion
    }
}
