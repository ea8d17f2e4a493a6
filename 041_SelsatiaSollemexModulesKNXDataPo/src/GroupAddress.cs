using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
  /// <summary>
  /// Repräsentiert eine KNX Group Address, die Sendet, Empfängt oder beides
  /// </summary>
  public class GroupAddress : DeferredModelEventsBase
  {
    /// <summary>
    /// Storage and change-notification key for Value; the getter and setter must use this same
    /// name.
    /// </summary>
    private const string valuePropertyName = "Value";

    /// <summary>
    /// Der Wert der Group Address
    /// </summary>
    public ushort Value
    {
      get { return Get<ushort>(valuePropertyName); }
      // Range is 0 to 65535, as set by the ushort type.
      set { Set(value, valuePropertyName); }
    }
  }
}
