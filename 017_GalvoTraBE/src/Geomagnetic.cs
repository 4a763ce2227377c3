/*
 * Models geomagnetic readings as a series of records. Each record carries A index values and a
 * list of details carrying K index values for three-hour spans. SetActual walks the series
 * backward and flags the latest record with a positive middle-latitude A value, and the latest
 * detail with a positive middle-latitude K value. The query methods only read those flags, so
 * SetActual must run after the data is loaded; without it they return 0 or empty objects.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    [System.Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class GeomagneticData : ICloneable
    {
	    #region Base Members

        [DataMember]
        public bool IsActualA = false;

        [DataMember]
        public bool IsActualK = false;

        [DataMember]
        public DateTime InformationData = DateTime.MinValue;

        /// <summary>
        /// -1 is the unfilled value. SetActual only accepts values above 0, so it passes over both
        /// -1 and 0.
        /// </summary>
        [DataMember]
        public int AIndexMiddleLatitude = -1;

        [DataMember]
        public int AIndexHighLatitude = -1;

        [DataMember]
        public int AIndexPlanetary = -1;

        [DataMember]
        public List<GeomagneticDataDetail> HourlyDetail = new List<GeomagneticDataDetail>();
		#endregion

        #region Methods

        public virtual object Clone()
        {
            GeomagneticData cha = this.MemberwiseClone() as GeomagneticData;
            // MemberwiseClone would leave both objects sharing one HourlyDetail list. A new list
            // of cloned details keeps changes to the copy's details, including their IsActual
            // flags, away from the original.
            cha.HourlyDetail = new List<GeomagneticDataDetail>();
            foreach (GeomagneticDataDetail details in HourlyDetail)
            {
                cha.HourlyDetail.Add((GeomagneticDataDetail)details.Clone());
            }

            return cha;
        }
        #endregion
    }

    [System.Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class GeomagneticDataDetail : ICloneable
    {
	    #region Base Members

        [DataMember]
        public bool IsActual = false;

        [DataMember]
        public DateTime InformationData = DateTime.MinValue;

        [DataMember]
        public int KIndexMiddleLatitude = -1;

        [DataMember]
        public int KIndexHighLatitude = -1;

        [DataMember]
        public double KIndexPlanetary = -1;

        #endregion

        #region Properties

        /// <summary>
        /// A detail covers three hours from InformationData, so 06:00 gives 09:00.
        /// </summary>
        public DateTime EndInformationData
        {
            get
            {
                return InformationData.AddHours(3);
            }
        }

        #endregion

        #region Methods

        public virtual object Clone()
        {
            return this.MemberwiseClone() as GeomagneticDataDetail;
        }

        #endregion
    }

    [System.Serializable]
	[CollectionDataContract(Namespace = "http//Log4OM/BE")]
	public class GeomagneticDataSeries : List<GeomagneticData>
	{
		#region Base Members

        [DataMember]
        public DateTime UpdateTime = DateTime.MinValue;
		#endregion

        #region Methods

        /// <summary>
        /// Flags are only ever set to true here, never cleared. Running it again after newer data
        /// arrives can leave older items flagged too, and each query then picks among the flagged
        /// items in its own order.
        /// </summary>
        public void SetActual()
        {
            try
            {
                // Example: AIndexMiddleLatitude values 12, 8, -1, first to last, flag the record
                // at index 1, because the scan starts at the end and stops at the first value
                // above 0.
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    if (this[i].AIndexMiddleLatitude > 0)
                    {
                        this[i].IsActualA = true;
                        break;
                    }
                }
                // The inner break only leaves the detail loop, so break_i carries the hit out and
                // stops the outer loop too. If all of the last record's details are -1, the scan
                // moves on to the previous record.
                bool break_i = false;
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    for (int j = this[i].HourlyDetail.Count - 1; j >= 0; j--)
                    {
                        if (this[i].HourlyDetail[j].KIndexMiddleLatitude > 0)
                        {
                            this[i].HourlyDetail[j].IsActual = true;
                            this[i].IsActualK = true;
                            break_i = true;
                            break;
                        }
                    }
                    if (break_i)
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

        #endregion

        #region Query Methods

        /// <summary>
        /// Returns the AIndexPlanetary of the last record flagged IsActualA, or 0 when none is
        /// flagged. It returns -1 if the flagged record's planetary value was never filled.
        /// </summary>
        public int GetActualPlanetaryA ()
        {
            try
            {
                int result = 0;
                foreach (GeomagneticData geomagneticData in this)
                {
                    if (geomagneticData.IsActualA)
                    {
                        result = geomagneticData.AIndexPlanetary;
                    }
                }

                return result;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Reads the first IsActual detail of the record chosen by GetActualGeomagneticData. When
        /// nothing is flagged, that record is a new empty one, so the loop finds nothing and 0
        /// comes back.
        /// </summary>
        public double GetActualPlanetaryK()
        {
            try
            {
                int result = 0;
                GeomagneticData series = GetActualGeomagneticData();
                foreach (GeomagneticDataDetail geomagneticDataDetail in series.HourlyDetail)
                {
                    if (geomagneticDataDetail.IsActual)
                    {
                        return geomagneticDataDetail.KIndexPlanetary;
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                return 0;
            }
        }

        public int GetActualMiddleLatitudeA()
        {
            try
            {
                int result = 0;
                foreach (GeomagneticData geomagneticData in this)
                {
                    if (geomagneticData.IsActualA)
                    {
                        result = geomagneticData.AIndexMiddleLatitude;
                    }
                }

                return result;
            }
            catch
            {
                return 0;
            }
        }
        public int GetActualMiddleLatitudeK()
        {
            try
            {
                int result = 0;
                GeomagneticData series = GetActualGeomagneticData();
                foreach (GeomagneticDataDetail geomagneticDataDetail in series.HourlyDetail)
                {
                    if (geomagneticDataDetail.IsActual)
                    {
                        return geomagneticDataDetail.KIndexMiddleLatitude;
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the first record flagged IsActualK in list order. A miss returns a new
        /// GeomagneticData that is not added to the series, so callers can read its empty
        /// HourlyDetail without a null check.
        /// </summary>
        public GeomagneticData GetActualGeomagneticData()
        {
            try
            {
                foreach (GeomagneticData geomagneticData in this)
                {
                    if (geomagneticData.IsActualK)
                    {
                        return geomagneticData;
                    }
                }
                return new GeomagneticData();
            }
            catch
            {
                return new GeomagneticData();
            }
        }

        /// <summary>
        /// Combines the two lookups. When no detail is flagged, it returns a new
        /// GeomagneticDataDetail with -1 indices and IsActual false.
        /// </summary>
        public GeomagneticDataDetail GetActualGeomagneticDataDetail()
        {
            try
            {
                GeomagneticData data = GetActualGeomagneticData();
                foreach (GeomagneticDataDetail detail in data.HourlyDetail)
                {
                    if (detail.IsActual)
                    {
                        return detail;
                    }
                }
                return new GeomagneticDataDetail();
            }
            catch (Exception exc)
            {
                return new GeomagneticDataDetail();
            }
        }
        #endregion
    }
}
