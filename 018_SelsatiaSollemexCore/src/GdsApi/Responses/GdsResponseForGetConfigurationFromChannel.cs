namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// Represents a response that contains the configuration for a GDS channel.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetConfigurationFromChannel" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseForGetConfiguration" />
  public class GdsResponseForGetConfigurationFromChannel : GdsResponseForGetConfiguration, IGdsResponseForGetConfigurationFromChannel
  {
    /// <summary>
    /// Gets 	Associated type (The type of data point(s) the channel is placed on, if there are channels without data points the list of the defined data points will be joined).
    /// </summary>
    public string ChannelType { get; internal set; }

    /// <summary>
    /// Gets 	Extended Type.
    /// </summary>
    public string ExtendedType { get; internal set; }

    /// <summary>
    /// Gets 	MetaData of the channel.
    /// </summary>
    public IDictionary<string, string> MetaData { get; internal set; }

    /// <summary>
    /// Gets the GDS parameter(s) of the channel.
    /// </summary>
    public IDictionary<string, IDictionary<string, string>> Parameters { get; internal set; }

    /// <summary>
    /// returns a default instance if a response is missing.
    /// </summary>
    public static IGdsResponseForGetConfigurationFromChannel CreateDefault()
    {
      // All dictionaries stay null in the default, so callers must check HasError before reading
      // them.
      return new GdsResponseForGetConfigurationFromChannel { HasError = true };
    }
  }
}
