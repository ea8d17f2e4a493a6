namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
  using CookComputing.XmlRpc;

  /// <summary>The device's XML-RPC interface as a generated proxy, with its HTTP settings (URL, credentials, time-out, web proxy).</summary>
  public interface IGipsDeviceXmlRpcProxy : IGipsDeviceXmlRpc, IXmlRpcProxy
  {
  }
}
