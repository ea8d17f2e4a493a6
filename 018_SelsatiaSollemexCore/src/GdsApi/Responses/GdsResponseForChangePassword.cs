namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// This class represents a response for changing a password for a device.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForChangePassword" />
  public class GdsResponseForChangePassword : GdsResponseBase, IGdsResponseForChangePassword
  {
    /// <summary>
    /// Returns a default object indicating that something went wrong during the request.
    /// </summary>
    public static IGdsResponseForChangePassword CreateDefault()
    {
      // The internal flag marks the default as failed while Error stays at code 0.
      return new GdsResponseForChangePassword { HasError = true };
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // Adds the type name before the base text so log lines show which response this is.
      return "GdsResponseForChangePassword | " + base.ToString();
    }
  }
}
