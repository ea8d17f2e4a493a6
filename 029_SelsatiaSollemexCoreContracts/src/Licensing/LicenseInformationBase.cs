/*
 * Base for license descriptors identified by vendor, domain and feature. IsMatch treats two
 * licenses as the same when all three strings are equal.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public abstract class LicenseInformationBase : ILicenseInformation
    {
        protected LicenseInformationBase(string vendor, string domain, string feature)
        {
            this.Vendor = vendor;
            this.Domain = domain;
            this.Feature = feature;
        }

        public string Vendor { get; }

        public string Domain { get; }

        public string Feature { get; }

        public bool IsMatch(ILicenseInformation license)
        {
            // string.Equals compares ordinally and is case-sensitive. A null Vendor, Domain or
            // Feature on this instance throws once evaluation reaches it.
            return this.Vendor.Equals(license.Vendor) && this.Domain.Equals(license.Domain) && this.Feature.Equals(license.Feature);
        }
    }
}
