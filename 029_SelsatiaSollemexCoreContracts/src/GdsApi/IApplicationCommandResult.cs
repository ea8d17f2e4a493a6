/*
 * Command results: the non-generic base exposes Success alone, and the generic form adds a
 * covariant Result.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IApplicationCommandResult
  {
    bool Success { get; }
  }

  public interface IApplicationCommandResult<out T> : IApplicationCommandResult
  {
    T Result { get; }
  }
}
