/*
 * Redeclares Invoke with the XmlRpcMethod attribute, so a CookComputing proxy calls the remote
 * method xmlRpc.Invoke.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    using CookComputing.XmlRpc;

    public interface IGipsDeviceXmlRpc : IXmlRpc
    {
        [XmlRpcMethod("xmlRpc.Invoke")]
        string Invoke(string serialNumber, string serviceId, string data);
    }
}
