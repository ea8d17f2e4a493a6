/*
 * Holds raw license bytes, which only this assembly can set.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi
{
  public class GdsLicenseData : IGdsLicenseData, IGdsLicenseBase
  {
    public byte[] Data { get; internal set; }
  }
}
