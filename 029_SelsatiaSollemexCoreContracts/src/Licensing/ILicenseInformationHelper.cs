/*
 * Derives validity, status and the latest expiry from an array of license models; one GetStatus
 * overload also takes a usage count.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Universal.Extensions;
    using System;

    public interface ILicenseInformationHelper
    {
        LicensingValidityType GetValidity(ILicenseModel[] licenseModels);        

        LicensingStatusType GetStatus(ILicenseModel[] licenseModels);

        LicensingStatusType GetStatus(ILicenseModel[] licenseModels, int usageCount);

        /// <summary>
        /// Nullable, so it can yield no date.
        /// </summary>
        DateTime? GetLatestValidity(ILicenseModel[] licenseModels);

        LicensingStatusType GetStatusByCheckingValidTo(ILicenseModel[] licenseModels);
    }
}
