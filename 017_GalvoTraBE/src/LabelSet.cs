/*
 * Builds the data for printing QSL labels from a log. FillLabelList walks each contact once and
 * adds an operator record to theQSLOperators and a per-contact record to theQSODataList.
 * FindQslBestRoute chooses each operator's route. The lookup methods then read those two
 * collections by 1-based position or callsign, optionally keeping only contacts still to be
 * printed. The label format travels with the set but is not used by this code. Lookups find
 * nothing until FillLabelList has run or the lists have been assigned through their properties.
 */
using GalvoTra.Common;
using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class LabelSet
    {
        /// <summary>
        /// All three members start as empty instances, so a new LabelSet never has null collections
        /// unless a setter assigns null.
        /// </summary>
        private LabelFormat qslLabelFormat = new LabelFormat();
        private QSODataList theQSODataList = new QSODataList();
        private QSLOperators theQSLOperators = new QSLOperators();

        public LabelSet()
        { }

        /// <summary>
        /// Appends to the existing collections without clearing them first, so calling it twice
        /// adds every contact again. Route lookup passes an empty managerQslVia, which means the
        /// manager is taken only from the contact's QslVia text.
        /// </summary>
        public void FillLabelList(Log theLog)
        {
            try
            {
                foreach (QSO qso in theLog)
                {
                    QSLOperator oper = new QSLOperator();
                    oper.Call = qso.Call;
                    oper.Address = qso.Address;
                    oper.Qslmsg = qso.Qslmsg;
                    oper.Comment = qso.Comment;
                    oper.QslVia = qso.QslVia;
                    oper.OperatorName = qso.Name;
                    oper.Country = qso.Country;
                    // The shipping country and DXCC start equal to the contact's country and DXCC.
                    oper.ShippingCountry = qso.Country;
                    string manager = string.Empty;
                    oper.Routing = FindQslBestRoute(qso.Call, qso.QslVia, string.Empty, qso.QslSentVia, out manager);
                    oper.Manager = manager;
                    oper.Dxcc = qso.Dxcc;
                    oper.ShippingDxcc = qso.Dxcc;
                    oper.QslRcvd = qso.QslRcvd;
                    oper.EqslRcvd = qso.EqslQslRcvd;
                    oper.LotwRcvd = qso.LotwQslRcvd;
                    this.theQSLOperators.AddOperator(oper);

                    QSOData newQSOData = new QSOData();
                    newQSOData.Band = qso.Band;
                    newQSOData.Call = qso.Call;
                    newQSOData.QsoDate = qso.QsoDate;
                    newQSOData.Mode = qso.Mode;
                    // Every new contact is marked printable. GetPrintableQSLByCallsign later also
                    // filters on Printed.
                    newQSOData.Print = true;
                    newQSOData.QslRcvd = qso.QslRcvd;
                    newQSOData.EqslRcvd = qso.EqslQslRcvd;
                    newQSOData.LotwRcvd = qso.LotwQslRcvd;
                    newQSOData.QsoId = qso.QsoId;
                    newQSOData.StationCallsign = qso.StationCallsign;
                    newQSOData.RstSent = qso.RstSent;
                    newQSOData.TimeOn = qso.TimeOn;
                    newQSOData.Comment = qso.Comment;
                    newQSOData.Notes = qso.Notes;
                    newQSOData.QslMsg = qso.Qslmsg;
                    this.theQSODataList.Add(newQSOData);
                }
            }
            catch (Exception err)
            {
                // The error is logged and rethrown. Entries added before the failing contact stay
                // in both collections.
                LogWriter.Write(err);
                throw;
            }
        }

        /// <summary>
        /// Returns a route and sets manager to a callsign found in qslVia, or to an empty string.
        /// Both via texts are upper-cased, the characters : / \ - _ ( ) become spaces, and the ends
        /// are trimmed, so keyword tests are case-insensitive substring checks. Example:
        /// "Buro-Direct" becomes "BURO DIRECT".
        /// </summary>
        public QslRoute FindQslBestRoute(string stationCallsign, string qslVia, string managerQslVia, string qslSentVia, out string manager)
        {
            bool isManaged = false;
            manager = string.Empty;
            try
            {
                qslVia = qslVia.ToUpper()
                               .Replace(':', ' ')
                               .Replace('/', ' ')
                               .Replace('\\', ' ')
                               .Replace('-', ' ')
                               .Replace('_', ' ')
                               .Replace('(', ' ')
                               .Replace(')', ' ')
                               .Trim();
                managerQslVia = managerQslVia.ToUpper()
                               .Replace(':', ' ')
                               .Replace('/', ' ')
                               .Replace('\\', ' ')
                               .Replace('-', ' ')
                               .Replace('_', ' ')
                               .Replace('(', ' ')
                               .Replace(')', ' ')
                               .Trim();

                // With no manager text, qslVia is split on spaces and each token is tried as a
                // callsign. When SimplifiedExtractCallsign succeeds and the call differs from
                // stationCallsign, that call becomes manager. Once a manager is set, later tokens
                // do not clear isManaged, and a later differing call replaces it.
                if (string.IsNullOrEmpty(managerQslVia))
                {
                    var items = qslVia.Split(' ');
                    // Any token holding a differing callsign marks the contact as managed, and
                    // manager keeps the last differing callsign found.
                    foreach (var i in items)
                    {
                        var call = string.Empty;
                        var success = Functions.SimplifiedExtractCallsign(i, out call);
                        if (success && stationCallsign.Trim().ToUpper() != call.Trim().ToUpper())
                        {
                            manager = call;
                            isManaged = true;
                        }
                        else
                        {
                            isManaged = !string.IsNullOrEmpty(manager);
                        }
                    }
                }
                else
                {
                    // Any non-empty manager text marks the contact as managed without parsing, and
                    // manager stays empty.
                    isManaged = true;
                }
            }
            catch { }

            if (!isManaged)
            {
                // A bureau word (BUREAU, BURO, LABEL) gives Bureau only when no urgent word
                // (QUICK, RUSH, DIRECT, PRINT) is present. Example: "BURO DIRECT" fails here and
                // returns Direct at the next test.
                if (qslVia.ToUpper().Contains("BUREAU") ||
                    qslVia.ToUpper().Contains("BURO") ||
                    qslVia.ToUpper().Contains("LABEL"))
                {
                    if (!qslVia.ToUpper().Contains("QUICK") &&
                        !qslVia.ToUpper().Contains("RUSH") &&
                        !qslVia.ToUpper().Contains("DIRECT") &&
                        !qslVia.ToUpper().Contains("PRINT"))
                    {
                        return QslRoute.Bureau;
                    }
                }

                if (qslVia.ToUpper().Contains("RUSH") ||
                    qslVia.ToUpper().Contains("QUICK") ||
                    qslVia.ToUpper().Contains("DIRECT") ||
                    qslVia.ToUpper().Contains("PRINT"))
                {
                    return QslRoute.Direct;
                }

                // With no keyword match, the ADIF sent-via letter decides: B gives Bureau, D gives
                // Direct, N gives NoSend, E gives Manager. Anything else, including null, falls
                // back to Bureau.
                switch (qslSentVia)
                {
                    case "B":
                        return QslRoute.Bureau;
                    case "D":
                        return QslRoute.Direct;
                    case "N":
                        return QslRoute.NoSend;
                    case "E":
                        return QslRoute.Manager;
                    default:
                        return QslRoute.Bureau;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(managerQslVia))
                {
                    #region managerQslVia is null
                    // Managed contact whose route is read from qslVia. The keyword rules are the
                    // same but map to Manager and ManagerDirect instead.
                    if (qslVia.ToUpper().Contains("BUREAU") ||
                        qslVia.ToUpper().Contains("BURO") ||
                        qslVia.ToUpper().Contains("LABEL"))
                    {
                        if (!qslVia.ToUpper().Contains("QUICK") &&
                            !qslVia.ToUpper().Contains("RUSH") &&
                            !qslVia.ToUpper().Contains("DIRECT") &&
                            !qslVia.ToUpper().Contains("PRINT"))
                        {
                            return QslRoute.Manager;
                        }
                    }

                    if (qslVia.ToUpper().Contains("RUSH") ||
                        qslVia.ToUpper().Contains("QUICK") ||
                        qslVia.ToUpper().Contains("DIRECT") ||
                        qslVia.ToUpper().Contains("PRINT"))
                    {
                        return QslRoute.ManagerDirect;
                    }

                    // For managed contacts, E gives ManagerDirect rather than Manager, and the
                    // fallback is Manager.
                    switch (qslSentVia)
                    {
                        case "B":
                            return QslRoute.Manager;
                        case "D":
                            return QslRoute.ManagerDirect;
                        case "N":
                            return QslRoute.NoSend;
                        case "E":
                            return QslRoute.ManagerDirect;
                        default:
                            return QslRoute.Manager;
                    }
                    #endregion
                }
                else
                {
                    #region manager QSL via is not null
                    // When manager text is supplied, only that text is tested for keywords and
                    // qslVia is ignored. The mapping is the same as the branch above.
                    if (managerQslVia.ToUpper().Contains("BUREAU") ||
                        managerQslVia.ToUpper().Contains("BURO") ||
                        managerQslVia.ToUpper().Contains("LABEL"))
                    {
                        if (!managerQslVia.ToUpper().Contains("QUICK") &&
                            !managerQslVia.ToUpper().Contains("RUSH") &&
                            !managerQslVia.ToUpper().Contains("DIRECT") &&
                            !managerQslVia.ToUpper().Contains("PRINT"))
                        {
                            return QslRoute.Manager;
                        }
                    }

                    if (managerQslVia.ToUpper().Contains("RUSH") ||
                        managerQslVia.ToUpper().Contains("QUICK") ||
                        managerQslVia.ToUpper().Contains("DIRECT") ||
                        managerQslVia.ToUpper().Contains("PRINT"))
                    {
                        return QslRoute.ManagerDirect;
                    }

                    switch (qslSentVia)
                    {
                        case "B":
                            return QslRoute.Manager;
                        case "D":
                            return QslRoute.ManagerDirect;
                        case "N":
                            return QslRoute.NoSend;
                        case "E":
                            return QslRoute.ManagerDirect;
                        default:
                            return QslRoute.Manager;
                    }
                    #endregion
                }

            }
        }

        /// <summary>
        /// Positions are 1-based: index 1 returns the first operator. Zero, negative or too-large
        /// values throw a plain Exception after a full scan.
        /// </summary>
        public QSLOperator GetOperatorByIndex(int index)
        {
            int i = 1;
            foreach (QSLOperator oper in this.theQSLOperators)
            {
                if (i == index) return oper;
                i++;
            }
            throw new Exception("Index out of bounds");
        }
        /// <summary>
        /// Exact, case-sensitive match on Call. When nothing matches, a new empty QSLOperator is
        /// returned rather than null, and it is not added to the collection.
        /// </summary>
        public QSLOperator GetOperatorByCallsign(string callsign)
        {
            foreach (QSLOperator oper in this.theQSLOperators)
            {
                if (oper.Call == callsign) return oper;
            }
            return new QSLOperator();
        }

        /// <summary>
        /// Builds a new list on each call holding every contact with exactly this call, in
        /// collection order. The contained QSOData objects are the same instances held by the set.
        /// </summary>
        public QSODataList GetQSLByCallsign(string call)
        {
            QSODataList qdl = new QSODataList();
            foreach (QSOData qd in this.theQSODataList)
            {
                if (qd.Call == call) qdl.Add(qd);
            }
            return qdl;
        }

        /// <summary>
        /// Same as GetQSLByCallsign, but keeps only contacts with Print set and Printed not set.
        /// </summary>
        public QSODataList GetPrintableQSLByCallsign(string call)
        {
            QSODataList qdl = new QSODataList();
            foreach (QSOData qd in this.theQSODataList)
            {
                if (qd.Call == call && qd.Print && !qd.Printed) qdl.Add(qd);
            }
            return qdl;
        }
        /// <summary>
        /// The setter replaces the whole collection, which all operator lookups then read.
        /// </summary>
        public QSLOperators TheQSLOperators
        {
            get { return theQSLOperators; }
            set { theQSLOperators = value; }
        }
        public QSODataList TheQSODataList
        {
            get { return theQSODataList; }
            set { theQSODataList = value; }
        }
        public LabelFormat QslLabelFormat
        {
            get { return qslLabelFormat; }
            set { qslLabelFormat = value; }
        }
    }
}
