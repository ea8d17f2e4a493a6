namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
  using System;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;

  /// <summary>
  /// Provider for an identity 2.0 application layer 
  /// </summary>
  public interface IDataApplicationLayerProvider
  {
    /// <summary>
    /// Creates a XML-RPC over HTTP connection.
    /// </summary>
    /// <param name="url">The url.</param>
    /// <param name="webRequestTimeoutInMs">Determines, if and after what time the response wait time should be stopped.</param>
    /// <returns>A XML-RPC transport point</returns>
    IXmlRpcClient CreateXmlRpc(Uri url, int webRequestTimeoutInMs);
  }
}
