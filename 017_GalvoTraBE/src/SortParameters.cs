/*
 * Holds an ordered list of sort field and order type pairs and copies it deeply.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class SortParameter : ICloneable
    {
        private string orderBy = string.Empty;
        private string orderType = string.Empty;

        public SortParameter()
        { }
        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone is enough because both fields are immutable strings.
            return this.MemberwiseClone() as SortParameter;
        }

        #endregion

        [DataMember]
        public string OrderType
        {
            get { return orderType; }
            set { orderType = value; }
        }

        [DataMember]
        public string OrderBy
        {
            get { return orderBy; }
            set { orderBy = value; }
        }

    }

    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class SortParameters : List<SortParameter>
    {
        public SortParameters()
        { }

        /// <summary>
        /// Returns a new list holding a copy of each parameter, so changing the copy's entries
        /// leaves this list untouched; it is typed SortParameters and does not implement
        /// ICloneable.
        /// </summary>
        public SortParameters Clone()
        {
            SortParameters parameters = new SortParameters();

            foreach (SortParameter parameter in this)
            {
                parameters.Add((SortParameter)parameter.Clone());
            }

            return parameters; 
        }
    }
}
