/*
 * Returns the stateful connection for the given device id.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IStatefulConnectionPool
  {
    IStatefulDeviceConnection GetConnection(string deviceId);
  }
}
