namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// Represents a response that contains the configuration for a GDS device.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseForGetConfiguration" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetConfigurationFromDevice" />
  public class GdsResponseForGetConfigurationFromDevice : GdsResponseForGetConfiguration, IGdsResponseForGetConfigurationFromDevice
  {
    /// <summary>
    /// Gets the Device Type Id of the device.
    /// </summary>
    public string DeviceType { get; internal set; }

    /// <summary>
    /// Gets the extended device information.
    /// </summary>
    public IDictionary<string, IDictionary<string, string>> Parameters { get; internal set; }

    /// <summary>
    /// Gets the alarm hardware identifier.
    /// </summary>
    public string AlarmHardwareId { get; internal set; }

    /// <summary>
    /// Gets the learned alarm components.
    /// </summary>
    public IEnumerable<string> AlarmLearnedComponents { get; internal set; }

    /// <summary>
    /// returns a default instance if a response is missing.
    /// </summary>
    public static IGdsResponseForGetConfigurationFromDevice CreateDefault()
    {
      // Parameters and AlarmLearnedComponents stay null in the default instance.
      return new GdsResponseForGetConfigurationFromDevice { HasError = true };
    }
  }
}
