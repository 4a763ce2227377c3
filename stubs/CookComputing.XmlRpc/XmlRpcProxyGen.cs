// Stand-in for the CookComputing.XmlRpc library (not served by a registry): builds the proxy of
// an [XmlRpcMethod] interface on RealProxy; each call posts a <methodCall> and reads the
// <methodResponse>. Values: string, int, double, boolean, base64. Own code.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    public static class XmlRpcProxyGen
    {
        public static T Create<T>() where T : IXmlRpcProxy
        {
            return (T)new XmlRpcRealProxy(typeof(T)).GetTransparentProxy();
        }

        private class XmlRpcRealProxy : RealProxy
        {
            private string url = string.Empty;

            public XmlRpcRealProxy(Type proxyInterface) : base(proxyInterface)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    object result;
                    if (call.MethodName == "get_Url")
                    {
                        result = url;
                    }
                    else if (call.MethodName == "set_Url")
                    {
                        url = (string)call.Args[0];
                        result = null;
                    }
                    else
                    {
                        var method = (MethodInfo)call.MethodBase;
                        var attribute = method.GetCustomAttribute<XmlRpcMethodAttribute>();
                        if (attribute == null)
                        {
                            throw new NotSupportedException(method.Name + " has no XmlRpcMethod attribute");
                        }
                        result = ToType(Post(attribute.Method, call.Args), method.ReturnType);
                    }
                    return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
                }
                catch (Exception ex)
                {
                    return new ReturnMessage(ex, call);
                }
            }

            private object Post(string methodName, object[] args)
            {
                var request = new XElement("methodCall",
                    new XElement("methodName", methodName),
                    new XElement("params", args.Select(a => new XElement("param", ToValue(a)))));
                var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>" + request.ToString(SaveOptions.DisableFormatting));

                var webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml";
                webRequest.ContentLength = body.Length;
                using (var stream = webRequest.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                XDocument answer;
                using (var response = webRequest.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    answer = XDocument.Parse(reader.ReadToEnd());
                }

                var fault = answer.Root.Element("fault");
                if (fault != null)
                {
                    var members = fault.Element("value").Element("struct").Elements("member")
                        .ToDictionary(m => (string)m.Element("name"), m => FromValue(m.Element("value")));
                    throw new XmlRpcFaultException(Convert.ToInt32(members["faultCode"]), Convert.ToString(members["faultString"]));
                }
                var value = answer.Root.Element("params")?.Element("param")?.Element("value");
                return value == null ? null : FromValue(value);
            }

            private static XElement ToValue(object arg)
            {
                XElement typed;
                switch (arg)
                {
                    case int i: typed = new XElement("int", i.ToString(CultureInfo.InvariantCulture)); break;
                    case double d: typed = new XElement("double", d.ToString("R", CultureInfo.InvariantCulture)); break;
                    case bool b: typed = new XElement("boolean", b ? "1" : "0"); break;
                    case byte[] bytes: typed = new XElement("base64", Convert.ToBase64String(bytes)); break;
                    case string s: typed = new XElement("string", s); break;
                    default: throw new NotSupportedException("XML-RPC value of type " + (arg?.GetType().Name ?? "null"));
                }
                return new XElement("value", typed);
            }

            /// <summary>
            /// A value without a type element is a string.
            /// </summary>
            private static object FromValue(XElement value)
            {
                var typed = value.Elements().FirstOrDefault();
                if (typed == null)
                {
                    return value.Value;
                }
                switch (typed.Name.LocalName)
                {
                    case "i4":
                    case "int": return int.Parse(typed.Value.Trim(), CultureInfo.InvariantCulture);
                    case "double": return double.Parse(typed.Value.Trim(), CultureInfo.InvariantCulture);
                    case "boolean": return typed.Value.Trim() == "1";
                    case "base64": return Convert.FromBase64String(typed.Value.Trim());
                    case "string": return typed.Value;
                    default: throw new NotSupportedException("XML-RPC value of type " + typed.Name.LocalName);
                }
            }

            private static object ToType(object value, Type returnType)
            {
                if (returnType == typeof(void) || value == null || returnType.IsInstanceOfType(value))
                {
                    return value;
                }
                return Convert.ChangeType(value, returnType, CultureInfo.InvariantCulture);
            }
        }
    }
}
