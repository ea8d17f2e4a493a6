namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
  using System.Xml;
  using CookComputing.XmlRpc;

  /// <summary>Generic transport protocol interface</summary>
  public interface IGipsDeviceXmlRpc : IXmlRpc
  {
    /// <summary>
    /// Method for Xml-Rpc to invoke a serial number xml transmission.
    /// </summary>
    /// <param name="serialNumber">The serial number.</param>
    /// <param name="serviceId">The service identifier.</param>
    /// <param name="data">The data.</param>
    /// <returns>Xml as string</returns>
    [XmlRpcMethod("xmlRpc.Invoke")]
    string Invoke(string serialNumber, string serviceId, string data);
  }
}
