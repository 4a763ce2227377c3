// Stand-in for the CookComputing.XmlRpc library (not served by a registry): an XML-RPC client
// proxy over HTTP for an interface whose methods carry [XmlRpcMethod]. Own code, written from
// the callers and the public XML-RPC message format.
using System;
using System.Runtime.Serialization;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// Names the remote method that an interface method calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; }
    }

    /// <summary>
    /// Base of a proxy interface: the address that the calls are posted to.
    /// </summary>
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
    }

    /// <summary>
    /// A &lt;fault&gt; answer of the server. Serializable, because the proxy's remoting layer
    /// copies the exception on its way back to the caller.
    /// </summary>
    [Serializable]
    public class XmlRpcFaultException : Exception
    {
        public XmlRpcFaultException(int faultCode, string faultString) : base(faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        protected XmlRpcFaultException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            FaultCode = info.GetInt32(nameof(FaultCode));
            FaultString = info.GetString(nameof(FaultString));
        }

        public int FaultCode { get; }
        public string FaultString { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(FaultCode), FaultCode);
            info.AddValue(nameof(FaultString), FaultString);
        }
    }
}
