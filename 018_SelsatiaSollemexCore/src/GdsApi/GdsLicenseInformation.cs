/*
 * Holds a license's descriptive fields. The setters are internal, so only this assembly fills
 * them, and other callers read them through IGdsLicenseInformation.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi
{
  public class GdsLicenseInformation : IGdsLicenseInformation, IGdsLicenseBase
  {
    public DateTime CreationDate { get; internal set; }

    public string Vendor { get; internal set; }

    public string Domain { get; internal set; }

    public string Feature { get; internal set; }

    public IDictionary<string, string> Name { get; internal set; }

    public DateTime ValidTo { get; internal set; }

    public string Target { get; internal set; }

    /// <summary>
    /// This is null when no instance count was set.
    /// </summary>
    public int? NumberOfInstances { get; internal set; }

    public string ConfigurationHint { get; internal set; }
  }
}
