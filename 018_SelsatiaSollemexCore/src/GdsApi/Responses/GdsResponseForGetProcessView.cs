namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System.Collections.Generic;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>This class represents a response containing a plan of process.</summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetProcessView" />
  public class GdsResponseForGetProcessView : GdsResponseBase, IGdsResponseForGetProcessView
  {
    /// <summary>
    /// Gets the devices.
    /// </summary>
    public IEnumerable<IGdsProcessViewEntry> Devices { get; internal set; }

    /// <summary>
    /// Gets the channels.
    /// </summary>
    public IEnumerable<IGdsProcessViewEntry> Channels { get; internal set; }

    /// <summary>
    /// Gets the dataPoints.
    /// </summary>
    public IEnumerable<IGdsProcessViewEntry> DataPoints { get; internal set; }

    /// <summary>
    /// returns a default instance if a response is missing.
    /// </summary>
    public static IGdsResponseForGetProcessView CreateDefault()
    {
      // All three lists stay null in the default.
      return new GdsResponseForGetProcessView { HasError = true };
    }



    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // Each Count walks its list; a null list counts as zero.
      return $"GdsResponseForGetProcessView | {base.ToString()}; Devices: {(this.Devices?.Count() ?? 0)}; Channels: {(this.Channels?.Count() ?? 0)}; DataPoints: {(this.DataPoints?.Count() ?? 0)}";
    }
  }
}
