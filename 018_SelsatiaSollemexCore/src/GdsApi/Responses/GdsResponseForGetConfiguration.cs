namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System;
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// Represents a response that contains a device configuration.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetConfiguration" />
  public abstract class GdsResponseForGetConfiguration : GdsResponseBase, IGdsResponseForGetConfiguration
  {
    /// <summary>
    /// Gets Name of the device or data point or channel.
    /// </summary>
    public string Name { get; internal set; }

    /// <summary>
    /// Gets Id of the device or data point or channel.
    /// </summary>
    public int Id { get; internal set; }

    /// <summary>
    /// Gets Urn of the device or data point or channel.
    /// </summary>
    public string Urn { get; internal set; }

    /// <summary>
    /// Gets Type Name of the device or data point or channel. (Digital, Analog ...)
    /// </summary>
    public string Type { get; internal set; }

    /// <summary>
    /// Gets Activation state of the device or data point or channel.
    /// </summary>
    public bool Enabled { get; internal set; }

    /// <summary>
    /// Gets 	Visibility in process view of the device or data point or channel.
    /// </summary>
    public bool Visible { get; internal set; }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // Each subclass inherits this text unless it overrides it; the base fields appear before the
      // common fields.
      return $"GdsResponseForGetConfiguration | {base.ToString()}; Name: {this.Name}; Id: {this.Id}; Urn: {this.Urn}; Type: {this.Type}; Enabled: {this.Enabled}; Visible: {this.Visible}";
    }
  }
}
