using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// This class holds a list of known operators.
    /// </summary>
    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class QSLOperators : List<QSLOperator>
    {
        #region Constructors

        /// <summary>
        /// Instantiate a separate list of known operators.
        /// </summary>
        public QSLOperators() { }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an operator if its call is not already in the list.
        /// </summary>
        /// <param name="newOperator">QSLOperator to be added.</param>
        public void AddOperator(QSLOperator newOperator)
        {
            // The call is normalized before the duplicate check, so " k1abc" and "K1ABC" count as
            // the same call. The caller's object is changed too. A null Call throws here, outside
            // the try block.
            newOperator.Call = newOperator.Call.ToUpper().Trim();
            try
            {

                foreach (QSLOperator qo in this)
                {
                    if (qo.Call == newOperator.Call)
                    {
                        return;
                    }
                }
                // Any exception in the scan or the add is caught and ignored, so the operator may
                // silently not be added.
                this.Add(newOperator);
            }
            catch
            {
            }
        }

        #endregion
    }
}
