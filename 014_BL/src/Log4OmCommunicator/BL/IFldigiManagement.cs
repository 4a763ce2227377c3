/*
 * Declares a typed XML-RPC client proxy: each method calls the remote procedure named in its
 * XmlRpcMethod attribute, and IXmlRpcProxy adds connection settings such as Url.
 */
using System;
using CookComputing.XmlRpc;

namespace Log4OmCommunicator.BL
{
    public interface IFldigiManagement : IXmlRpcProxy
    {
        /// <summary>
        /// The frequency is read back as a string, whereas SetFrequency takes and returns a double.
        /// </summary>
        [XmlRpcMethod("log.get_frequency")]
        String GetFrequency();

        [XmlRpcMethod("rig.set_frequency")]
        double SetFrequency(double value);

        [XmlRpcMethod("log.set_call")]
        String SetCall(String call);

        [XmlRpcMethod("log.set_name")]
        String SetName(String name);

        [XmlRpcMethod("rig.set_mode")]
        string SetMode(string mode);

        [XmlRpcMethod("rig.get_modes")]
        string GetModes();

        [XmlRpcMethod("main.get_trx_status")]
        string GetTrxStatus();
    }
}
