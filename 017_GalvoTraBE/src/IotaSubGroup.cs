using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// A subgroup of an IotaGroup e.g ''EU-xxx'', holds all the islands in that subgroup.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class IotaSubGroup
    {
        /// <summary>
        /// Gets or sets the subref.
        /// </summary>
        /// <value>
        /// The subref like EU.
        /// </value>
        [DataMember]
        public string Subref { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the subname.
        /// </summary>
        /// <value>
        /// The subname like "Continental".
        /// </value>
        [DataMember]
        public string Subname { get; set; } = string.Empty;
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status like "miembro" (member).
        /// </value>
        [DataMember]
        public string Status { get; set;} = string.Empty;
        /// <summary>
        /// Gets the Islands associated with this subgroup.
        /// </summary>
        /// <value>
        /// The subgroup islands like "EU-001     Åland Islands".
        /// </value>
        [JsonProperty("islands")]
        [DataMember]
        public List<IotaIsland> Islands { get; set; } = new List<IotaIsland>();

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The string form is only the reference code. Anything that formats or displays a
            // subgroup shows Subref alone, which is empty when unset, and never the name, status
            // or islands.
            return Subref;
        }



    }
}
