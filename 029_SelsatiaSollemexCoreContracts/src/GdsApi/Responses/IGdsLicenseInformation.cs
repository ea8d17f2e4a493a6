/*
 * Describes a license entry from the GDS API, adding creation and expiry dates, vendor, domain,
 * feature, target and hint strings and a string-keyed Name map to IGdsLicenseBase.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System;
    using System.Collections.Generic;

    public interface IGdsLicenseInformation : IGdsLicenseBase
    {
        DateTime CreationDate { get; }

        string Vendor { get; }

        string Domain { get; }

        string Feature { get; }

        IDictionary<string, string> Name { get; }

        DateTime ValidTo { get; }

        string Target { get; }

        /// <summary>
        /// Nullable, so a license may carry no instance count.
        /// </summary>
        int? NumberOfInstances { get; }

        string ConfigurationHint { get; }
    }
}
