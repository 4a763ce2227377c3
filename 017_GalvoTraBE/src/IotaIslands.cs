using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// Collection class for IotaIsland Objects
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace="http//Log4OM/BE")]
    public class IotaIslands: System.Collections.Generic.List<IotaIsland>
    {
    }
}
