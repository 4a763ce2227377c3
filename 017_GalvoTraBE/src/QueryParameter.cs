/*
 * Builds filter conditions for contact searches as lists of parameters. Each parameter is either a
 * raw condition held in Query or a named column, operator and value triple. The list type has
 * helpers that append ready-made conditions for modes and submission states. It also merges two
 * lists, renaming incoming named parameters so their names stay unique. A set type groups several
 * such lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;

namespace GalvoTra.BE
{
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class QueryParameter : ICloneable
    {
        string tableColumn = string.Empty;
        string query = string.Empty;
        string paramName = string.Empty;
        string paramValue = string.Empty;
        string paramOperator = string.Empty;

        public QueryParameter()
        {

        }

        public QueryParameter(string Name, string Column, string Operator, string Value)
        {
            ParamName = Name;
            TableColumn = Column;
            ParamOperator = Operator;
            ParamValue = Value;
        }

        /// <summary>
        /// Raw-condition form: only Query is set, and the named fields stay empty.
        /// </summary>
        public QueryParameter(string Query)
        {
            query = Query;
        }

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone() as QueryParameter;
        }

        #endregion

        [DataMember]
        public string ParamOperator
        {
            get { return paramOperator; }
            set { paramOperator = value; }
        }

        [DataMember]
        public string ParamValue
        {
            get { return paramValue; }
            set
            {
                // Any casing of true or false is stored as the quoted text 'True' or 'False', the
                // same form the submission helpers compare against. Every other value is stored
                // unchanged, and a null value throws on ToUpper.
                switch (value.ToUpper())
                {
                    case "TRUE":
                        paramValue = "'True'";
                        break;
                    case "FALSE":
                        paramValue = "'False'";
                        break;
                    default:
                        paramValue = value;
                        break;
                }
            }
        }

        [DataMember]
        public string ParamName
        {
            get { return paramName; }
            set { paramName = value; }
        }

        [DataMember]
        public string TableColumn
        {
            // Always returned in lower case, whatever was stored; ToString below reads the raw
            // field instead.
            get { return tableColumn.ToLower(); }
            set { tableColumn = value; }
        }

        [DataMember]
        public string Query
        {
            get { return query; }
            set { query = value; }
        }

        public override string ToString()
        {
            // Joins the raw fields and trims the result. A raw-condition parameter with all three
            // fields empty gives an empty string, and column "Mode", operator "=", value "CW"
            // gives "Mode = CW".
            return (tableColumn + " " + paramOperator + " " + paramValue).Trim();
        }
    }

    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class QueryParameters : List<QueryParameter>
    {
        string searchSetName = string.Empty;
        /// <summary>
        /// Static, so one counter is shared by every list in the process, and it is incremented
        /// atomically across threads.
        /// </summary>
        static int mergeCounter;

        public QueryParameters()
        {
        }

        [DataMember]
        public string SearchSetName
        {
            get { return searchSetName; }
            set { searchSetName = value; }
        }

        public QueryParameters MergeParameters(QueryParameters qps)
        {
            QueryParameters result = this.Clone();

            try
            {
                // Only an exact QueryParameters passes; a null argument or a subclass leaves the
                // copy with nothing added. Incoming parameters are added as they are, not cloned,
                // so the renaming also changes the objects held in qps, and raw-condition
                // parameters keep their names. Any exception is swallowed, and whatever was added
                // up to that point is returned.
                if (qps != null && qps.GetType() == typeof(QueryParameters))
                {
                    // A per-merge sequence number is used as a suffix to keep parameter
                    // names distinct from existing ones, e.g. "Band" becomes "Band417".
                    int timestamp = Interlocked.Increment(ref mergeCounter);
                    foreach (QueryParameter qp in qps)
                    {
                        if (string.IsNullOrEmpty(qp.Query)) qp.ParamName = qp.ParamName + timestamp.ToString();
                        result.Add(qp);
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Each parameter is cloned, which copies all five strings, so the new list can be edited
        /// without affecting this one; the set name is carried over too.
        /// </summary>
        public QueryParameters Clone()
        {
            QueryParameters result = new QueryParameters();
            foreach (QueryParameter qp in this)
            {
                result.Add((QueryParameter)qp.Clone());
            }
            result.SearchSetName = this.SearchSetName;
            return result;
        }

        /// <summary>
        /// Builds one raw condition that ORs the chosen mode families. With digital set, each mode
        /// in modes other than CW and the listed voice names becomes its own clause, compared
        /// case-sensitively, with single quotes doubled for the SQL literal. For example, phone
        /// false, cw true, digital true and modes {"FT8","SSB"} give "( mode = 'FT8' OR mode =
        /// 'CW')". modes is read only when digital is set.
        /// </summary>
        public bool AddCombinedSearch(bool phone, bool cw, bool digital, List<string> modes)
        {
            QueryParameter qp = new QueryParameter();
            bool addOr = false;
            qp.Query = "(";

            if (digital)
            {
                foreach (string mode in modes)
                {
                    if (mode != "CW" && mode != "FM" && mode != "SSB" && mode != "USB" && mode != "LSB" && mode != "PHONE" && mode != "AM")
                    {
                        if (addOr) qp.Query += " OR";
                        qp.Query += " mode = '" + (mode ?? string.Empty).Replace("'", "''") + "'";
                        addOr = true;
                    }
                }
            }

            if (phone)
            {
                if (addOr) qp.Query += " OR";
                qp.Query += " (mode = 'FM' OR mode = 'SSB' OR mode = 'LSB' OR mode = 'USB' OR mode = 'AM' OR mode = 'PHONE')";
                addOr = true;
            }

            if (cw)
            {
                if (addOr) qp.Query += " OR";
                qp.Query += " mode = 'CW'";
            }

            qp.Query += ")";

            // With no flag set, nothing is added and the method returns false. If digital is the
            // only flag and no mode qualifies, "()" is still added and true is returned.
            if (phone | digital | cw)
            {
                this.Add(qp);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void AddPhoneSearch()
        {
            QueryParameter qp = new QueryParameter();
            qp.Query = "(mode = 'FM' OR mode = 'SSB' OR mode = 'LSB' OR mode = 'USB' OR mode = 'AM' OR mode = 'PHONE')";

            this.Add(qp);
        }

        /// <summary>
        /// Unlike the other helpers, this adds a named parameter with column, operator and value
        /// rather than a raw condition, so it is renamed when merged.
        /// </summary>
        public void AddCWSearch()
        {
            QueryParameter qp = new QueryParameter();
            qp.ParamName = "ConfirmCw";
            qp.TableColumn = "mode";
            qp.ParamOperator = "=";
            qp.ParamValue = "CW";

            this.Add(qp);
        }

        public void AddDigitalSearch(List<string> modes)
        {
            // A null modes list throws inside the loop and is caught, so nothing is added; an
            // empty list adds the condition "()".
            try
            {
                QueryParameter qp = new QueryParameter();
                qp.Query = "(";
                bool addOr = false;
                foreach (string mode in modes)
                {
                    if (mode != "CW" && mode != "FM" && mode != "SSB" && mode != "USB" && mode != "LSB" && mode != "PHONE" && mode != "AM")
                    {
                        if (addOr) qp.Query += " OR";
                        qp.Query += " mode = '" + (mode ?? string.Empty).Replace("'", "''") + "'";
                        addOr = true;
                    }
                }
                qp.Query += ")";
                this.Add(qp);
            }
            catch
            {
            }
        }

        public void ArrlNotSubmitted()
        {
            QueryParameter qp = new QueryParameter();
            // An empty column value counts as not submitted, just as 'False' does.
            qp.Query = "(arrlsubmitted = 'False' OR arrlsubmitted = '')";
            this.Add(qp);
        }

        public void ArrlSubmitted()
        {
            QueryParameter qp = new QueryParameter();
            qp.Query = "(arrlsubmitted = 'True')";
            this.Add(qp);
        }

        public void IotaNotSubmitted()
        {
            QueryParameter qp = new QueryParameter();
            qp.Query = "(iotasubmitted = 'False' OR iotasubmitted = '')";
            this.Add(qp);
        }

        public void IotaSubmitted()
        {
            QueryParameter qp = new QueryParameter();
            qp.Query = "(iotasubmitted = 'True')";
            this.Add(qp);
        }

        public void AwardSubmitted(string awardCode)
        {
            QueryParameter qp = new QueryParameter();
            // Column names are formed by appending _submitted and _granted to awardCode, selecting
            // contacts sent for the award but not yet granted.
            qp.Query = "(" + awardCode + "_submitted = 'True' AND " + awardCode + "_granted = 'False')";
            this.Add(qp);
        }

        public void AwardGranted(string awardCode)
        {
            QueryParameter qp = new QueryParameter();
            qp.Query = "(" + awardCode + "_granted = 'True')";
            this.Add(qp);
        }
    }

    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class QueryParametersSet : List<QueryParameters>
    {
        public QueryParametersSet()
        {
        }
    }
}
