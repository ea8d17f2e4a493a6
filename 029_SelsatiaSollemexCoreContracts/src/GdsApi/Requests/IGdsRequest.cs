/*
 * Request contracts: each request has an id and a message format, and IValidatable reports
 * validity.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Requests
{
  public interface IGdsRequest
  {
    string RequestId { get; }

    GdsApiMessageFormat Format { get; }
  }

  public interface IValidatable
  {
    bool IsValid { get; }
  }
}
