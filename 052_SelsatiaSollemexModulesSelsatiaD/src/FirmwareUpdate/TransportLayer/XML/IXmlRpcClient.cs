namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
  using System;

  /// <summary>
  /// network client interface
  /// </summary>
  public interface IXmlRpcClient : IXmlRpc
  {
    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <value>
    /// The URL.
    /// </value>
    Uri Url { get; }
  }
}
