/*
 * A list of label formats whose Clone copies each contained format, so edits to the copy do not
 * reach the originals.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GalvoTra.BE
{
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class LabelFormats : List<LabelFormat>, ICloneable
    {
        public LabelFormats()
        {
        }
        /// <summary>
        /// Order is preserved. A null element would make item.Clone() throw.
        /// </summary>
        public object Clone()
        {
            LabelFormats clone = new LabelFormats();
            foreach (LabelFormat item in this)
            {
                clone.Add(item.Clone() as LabelFormat);
            }
            return clone;
        }
    }
}
