/*
 * Evaluated license outcome: validity, status, usage count and an optional expiry date.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System;

    public interface ILicenseInformationResult
    {
        LicensingValidityType Validity { get; }
        
        LicensingStatusType Status { get; }

        int UsageCount { get; }

        DateTime? ValidTo { get; }
    }
}
