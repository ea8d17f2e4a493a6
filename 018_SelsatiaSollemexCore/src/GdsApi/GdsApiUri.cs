namespace Selsatia.Sollemex.Core.GdsApi
{
  using System;
  using System.Net;
  using Selsatia.Sollemex.Core.Contracts.Device;

  /// <summary>
  /// Gds Api uri.
  /// </summary>
  public class GdsApiUri : IGdsApiUri
  {
    private const string GdsApiUriFormat = "ws://localhost:8182/gds/api";

    private readonly string gdsApiUriString;

    /// <summary>
    /// Initializes a new instance of the <see cref="GdsApiUri"/> class.
    /// </summary>
    /// <param name="gdsApiUriString">Uri string.</param>
    public GdsApiUri(string gdsApiUriString)
    {
      this.gdsApiUriString = gdsApiUriString;
    }

    /// <summary>
    /// Gets the uri.
    /// </summary>
    /// <returns>The uri as uri instance.</returns>
    public Uri GdsUri
    {
      get
      {
        return new Uri(this.gdsApiUriString, UriKind.RelativeOrAbsolute);
      }
    }

    /// <summary>
    /// Gets the host.
    /// </summary>
    /// <returns>The host.</returns>
    public IPAddress Host
    {
      get
      {
        return IPAddress.Parse(this.gdsApiUriString.Split('/', ':')[3]);
      }
    }

    /// <summary>
    /// Creates the new gds api uri from host.
    /// </summary>
    /// <param name="host">The host.</param>
    public static Uri CreateNewGdsApiUriFromHost(string host)
    {
      // An empty or null host falls back to the localhost address on port 8182.
      var localhost = new Uri(GdsApiUriFormat, UriKind.RelativeOrAbsolute);

      if (string.IsNullOrEmpty(host))
      {
        return localhost;
      }

      // Only the "localhost" text in the template is swapped, so port and path stay fixed.
      var gdsApiUri = new Uri(GdsApiUriFormat.Replace("localhost", host), UriKind.RelativeOrAbsolute);

      return gdsApiUri;
    }

    /// <summary>
    /// Gets the host.
    /// </summary>
    /// <param name="host">The host.</param>
    /// <returns>The host.</returns>
    public Uri GetGdsApiUri(string host)
    {
      // Index 3 of the split is the host segment, as in Host.
      string[] splittedString = this.gdsApiUriString.Split('/', ':');

      // Replace acts on every occurrence of the host text in the string, not only the host
      // segment.
      return new Uri(this.gdsApiUriString.Replace(splittedString[3], host), UriKind.RelativeOrAbsolute);
    }
  }
}
