namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
  using CookComputing.XmlRpc;

  /// <summary>Xml-Rpcinterface for a request and response over proxy interface</summary>
  public interface IXmlRpc
  {
    /// <summary>
    /// Arguments are a serial number, a service identifier, and the data as a string.
    /// </summary>
    string Invoke(string serialNumber, string serviceId, string data);
  }
}
