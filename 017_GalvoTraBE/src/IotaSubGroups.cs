using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GalvoTra.Common.Attributes;

namespace GalvoTra.BE
{
    /// <summary>
    /// Collection class for IotaSubGroup Objects
    /// </summary>
    [Serializable]
    [CollectionDataContract(Namespace="http//Log4OM/BE")]
    public class IotaSubGroups: System.Collections.Generic.List<IotaSubGroup>
    {
    }
}
