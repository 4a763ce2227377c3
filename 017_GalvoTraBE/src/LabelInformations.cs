namespace GalvoTra.BE
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A derived list of LabelInformation objects
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class LabelInformations : List<LabelInformation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelInformations"/> class.
        /// </summary>
        public LabelInformations()
        {
        }
    }
}
