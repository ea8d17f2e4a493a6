namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using System.Collections.Generic;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  public class GdsResponseForRefreshLicenses : GdsResponseBase, IGdsResponseForRefreshLicenses
  {
    public static IGdsResponseForRefreshLicenses CreateDefault()
    {
      // Marks the default as failed through the internal error flag, since Error stays at code 0.
      return new GdsResponseForRefreshLicenses { HasError = true };
    }
  }

  /// <summary>This class represents a response for getting licenses.</summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.GdsResponseBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Responses.IGdsResponseForGetLicenses" />
  public class GdsResponseForGetLicenses : GdsResponseBase, IGdsResponseForGetLicenses
  {
    /// <summary>
    /// Gets the licenses.
    /// </summary>
    public IEnumerable<IGdsLicenseBase> Licenses { get; internal set; }

    /// <summary>
    /// Creates the default.
    /// </summary>
    public static IGdsResponseForGetLicenses CreateDefault()
    {
      // Licenses stays null in the default.
      return new GdsResponseForGetLicenses { HasError = true };
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // Count walks the whole enumeration; a null list counts as zero.
      return $"GdsResponseForGetLicenses | {base.ToString()}; Licenses: {(this.Licenses?.Count() ?? 0)}";
    }
  }
}
