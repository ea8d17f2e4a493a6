using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Events
{
  /// <summary>
  /// Answer to an application event request; its RequestId matches the application event that follows.
  /// </summary>
  public interface IGdsResponseForGetApplicationEvent : IGdsResponse, IGdsApplicationEvent
  {
  }
}
