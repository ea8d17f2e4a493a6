/*
 * Usage-statistics application event: Data holds the statistics as a string, and the request id,
 * version and error are inherited.
 */
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IGdsApplicationEventForGetUsageStatistics : IGdsApplicationEvent
  {
    string Data { get; }
  }
}
