using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
    /// <summary>
    /// ObjectForListBox container
    /// </summary>
    [Serializable()]
    [CollectionDataContract(Namespace = "http//Log4OM/BE")]
    public class ObjectsForListBox : List<ObjectForListBox>
    { }
}
