using System.Xml.Serialization;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
  /// <summary>
  /// Licence entry carrying its raw file bytes.
  /// </summary>
  public interface IGdsLicenseData : IGdsLicenseBase
  {
    /// <summary>
    /// The raw license content
    /// Contrary to the base64 encoded fields it may contain dots
    /// The serializer should not read any other xml tags inside the LICENSE tag
    /// </summary>
    byte[] Data { get;  }
  }
}
