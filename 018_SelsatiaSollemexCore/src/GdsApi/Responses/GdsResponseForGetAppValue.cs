namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
  using Selsatia.Sollemex.Universal.Logging;
  using log4net;

  /// <summary>This class represents a response for getting an app value.</summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetAppValue" />
  public class GdsResponseForGetAppValue : GdsResponseBase, IGdsResponseForGetAppValue
  {
    /// <summary>
    /// Shared logger for all instances of this response type.
    /// </summary>
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsResponseForGetAppValue));

    /// <summary>
    /// Gets the value.
    /// </summary>
    public string Value { get; internal set; }

    /// <summary>
    /// returns a default instance if a response is missing.
    /// </summary>
    public static IGdsResponseForGetAppValue CreateDefault()
    {
      Log.Info("Create Default for GdsResponseForGetAppValue cause RESPONSE MISSING");
      // HasError set to true marks the default as failed even though its Error code is 0.
      return new GdsResponseForGetAppValue { HasError = true };
    }



    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // The label reads GetValue, not GetAppValue, so log searches must use that text.
      return $"GdsResponseForGetValue | {base.ToString()}; Value: {this.Value}; Error: {this.Error}";
    }
  }
}
