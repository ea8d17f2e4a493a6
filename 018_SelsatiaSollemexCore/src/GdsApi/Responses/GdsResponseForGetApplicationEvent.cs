namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

  /// <summary>
  /// This class represents an event response for get app event.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.Contracts.GdsApi.Events.IGdsResponseForGetApplicationEvent" />
  internal class GdsResponseForGetApplicationEvent : GdsResponseBase, IGdsResponseForGetApplicationEvent
  {
    /// <summary>
    /// Gets or sets the request identifier.
    /// </summary>
    public string RequestId { get; set; }
  }
}
