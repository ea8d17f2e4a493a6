/*
 * Read, write and event permissions reported for a GDS datapoint.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IGdsDatapointOperations
  {
    bool Read { get;  }

    bool Write { get; }

    bool Event { get; }
  }
}
