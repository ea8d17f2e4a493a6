/*
 * Holds a license state snapshot that cannot change after construction: validity, status, optional
 * expiry and a usage count. The first constructor leaves UsageCount at 0, so callers that use it
 * cannot tell "not counted" from "used zero times".
 */
namespace Selsatia.Sollemex.Core.Licensing
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Licensing;

    public class LicenseInformationResult : ILicenseInformationResult
    {
        public LicenseInformationResult(LicensingValidityType validity, LicensingStatusType status, DateTime? validTo)
        {
            this.Validity = validity;
            this.Status = status;
            this.ValidTo = validTo;
        }

        public LicenseInformationResult(LicensingValidityType validity, LicensingStatusType status, int usageCount, DateTime? validTo)
        {
            this.Validity = validity;
            this.Status = status;
            this.UsageCount = usageCount;
            this.ValidTo = validTo;
        }

        public LicensingValidityType Validity { get; }

        public LicensingStatusType Status { get; }

        public int UsageCount { get; }

        public DateTime? ValidTo { get; }
    }
}
