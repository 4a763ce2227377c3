/*
 * Holds QSO records as a list and adds lookups over it. Records can be removed or fetched by
 * QsoId, found by an exact match on station, call, date, time, band and mode, fetched by a 1-based
 * position, checked for duplicates, or given a worked-status count per callsign and band. Lookups
 * that find nothing return a new QSO with IsError set rather than null, so callers must check that
 * flag. Merge appends the result of each incoming item's Clone instead of the item itself.
 * SortByCountry orders the list in place by Dxcc.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OMNG/BE")]
    public class Log : List<QSO>
    {
        #region Constructor

        public Log() : base() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Walks backwards so that RemoveAt doesn't shift items not yet checked; every QSO with the
        /// id is removed, and an unknown id removes nothing.
        /// </summary>
        public void Remove(long qsoId)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i].QsoId == qsoId)
                    RemoveAt(i);
            }
        }

        public QSO GetById(long qsoId)
        {
            foreach (QSO qso in this)
            {
                if (qso.QsoId == qsoId)
                    return qso;
            }

            return new QSO() { IsError = true };
        }

        public void Merge(Log newLog)
        {
            foreach (QSO qso in newLog)
                Add((QSO)qso.Clone());
        }

        /// <summary>
        /// All six fields use ordinal string equality, so "20M" and "20m" differ; the first full
        /// match wins.
        /// </summary>
        public QSO FindQSO(string stationCallsign, string call, string date, string time, string band, string mode)
        {
            foreach (QSO qso in this)
            {
                if (qso.StationCallsign == stationCallsign && qso.Call == call && qso.QsoDate == date && qso.TimeOn == time && qso.Band == band && qso.Mode == mode)
                    return qso;
            }

            return new QSO() { IsError = true };
        }

        /// <summary>
        /// Returns 2 if the base callsign was logged on this band, 1 if it was logged only on other
        /// bands, and 0 if it was never logged. For example, a call logged only on 40M, asked about
        /// 20M, gives 1. Both sides go through GetBaseCallsign before comparing, and any exception
        /// yields 0.
        /// </summary>
        public int Worked(string callsign, string band)
        {
            try
            {
                Boolean partialCallworked = false;
                callsign = Helpers.QsoHelper.GetBaseCallsign(callsign);

                foreach (QSO qso in this)
                {
                    if (Helpers.QsoHelper.GetBaseCallsign(qso.Call) == callsign)
                    {
                        // A band match ends the scan at once; a miss only marks the call as seen.
                        if (qso.Band == band)
                            return 2;
                        else
                            partialCallworked = true;
                    }
                }

                if (partialCallworked)
                    return 1;
                else
                    return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Duplicates match on call, start date, end date, mode and band; times play no part, so
        /// two contacts with the same call, dates, mode and band count as duplicates.
        /// </summary>
        public bool IsDuplicated(QSO newQso)
        {
            foreach (QSO qso in this)
            {
                if (qso.Call == newQso.Call && qso.QsoDate == newQso.QsoDate && qso.QsoDateOff == newQso.QsoDateOff && qso.Mode == newQso.Mode && qso.Band == newQso.Band)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// index counts from 1, unlike the list indexer: with three items, 3 returns the last one,
        /// while 0, a negative or anything past Count throws.
        /// </summary>
        public QSO GetByIndex(int index)
        {
            int i = 1;
            foreach (QSO qso in this)
            {
                if (i == index)
                    return qso;

                i++;
            }

            throw new Exception("QSO not found by index");
        }

        #endregion

        #region Sort Methods

        public void SortByCountry()
        {
            // A null Dxcc sorts before any value; List.Sort isn't stable, so entries with equal
            // keys may change order.
            Sort(delegate (QSO qso1, QSO qso2)
            {
                if (qso1.Dxcc == null && qso2.Dxcc == null)
                    return 0;
                else if (qso1.Dxcc == null)
                    return -1;
                else if (qso2.Dxcc == null)
                    return 1;
                else
                    return qso1.Dxcc.CompareTo(qso2.Dxcc);
            }
            );
        }

        #endregion

    }

}
