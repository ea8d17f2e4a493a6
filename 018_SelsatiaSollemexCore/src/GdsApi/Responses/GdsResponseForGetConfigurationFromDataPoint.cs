namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// Represents a response that contains the configuration for a GDS data point.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetConfigurationFromDataPoint" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseForGetConfiguration" />
  public class GdsResponseForGetConfigurationFromDataPoint : GdsResponseForGetConfiguration, IGdsResponseForGetConfigurationFromDataPoint
  {
    /// <summary>
    /// Gets the value type.
    /// </summary>
    public string ValueType { get; internal set; }

    /// <summary>
    /// Gets the value subtype.
    /// </summary>
    public string ValueSubtype { get; internal set; }

    /// <summary>
    /// Gets the event always.
    /// </summary>
    public bool EventAlways { get; internal set; }

    /// <summary>
    /// Gets the cache timeout.
    /// </summary>
    public int CacheTimeout { get; internal set; }

    /// <summary>
    /// Gets the polling interval.
    /// </summary>
    public int PollingInterval { get; internal set; }

    /// <summary>
    /// Gets the changed only.
    /// </summary>
    public bool ChangedOnly { get; internal set; }

    /// <summary>
    /// Gets the operations.
    /// </summary>
    public IGdsDatapointOperations Operations { get; internal set; }

    /// <summary>
    /// Gets the value.
    /// </summary>
    public string Value { get; internal set; }

    /// <summary>
    /// Gets the internal value.
    /// </summary>
    public string InternalValue { get; internal set; }

    /// <summary>
    /// Gets the value state.
    /// </summary>
    public string ValueState { get; internal set; }

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public string DefaultValue { get; internal set; }

    /// <summary>
    /// Gets the internal default value.
    /// </summary>
    public string InternalDefaultValue { get; internal set; }

    /// <summary>
    /// Gets the default value initialize.
    /// </summary>
    public string DefaultValueInit { get; internal set; }
  }
}
