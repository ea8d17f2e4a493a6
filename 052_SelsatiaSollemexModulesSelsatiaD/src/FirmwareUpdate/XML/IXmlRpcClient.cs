/*
 * Declares an Invoke call that takes a serial number, a service id and data, and a client variant
 * that also exposes its endpoint URL.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    using System;

    public interface IXmlRpc
    {
        string Invoke(string serialNumber, string serviceId, string data);
    }

    public interface IXmlRpcClient : IXmlRpc
    {
        Uri Url { get; }
    }
}
