/*
 * Contract that creates an XML-RPC client for a URL, with a web request timeout given in
 * milliseconds.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;

    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;

    public interface IDataApplicationLayerProvider
    {
        IXmlRpcClient CreateXmlRpc(Uri url, int webRequestTimeoutInMs);
    }
}
