namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Events
{
  /// <summary>
  /// Sent by the device before it shuts down; it carries no fields beyond the base.
  /// </summary>
  public interface IGdsEventForShutDown : IGdsEvent
  {
  }
}
