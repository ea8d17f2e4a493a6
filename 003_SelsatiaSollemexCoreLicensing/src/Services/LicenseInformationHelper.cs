/*
 * Derives summary values from an array of license models: a validity kind, a status and the latest
 * end date. GetLatestValidity is the core; GetValidity and the date-based status check both build
 * on it. The status overloads add handling for an empty array and for the usage count in front of
 * the date check. Expiry is judged against today's date, with a 30-day warning window.
 */
namespace Selsatia.Sollemex.Core.Licensing.Services
{
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Universal.Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class LicenseInformationHelper : ILicenseInformationHelper
    {
        /// <summary>
        /// Width of the SoonExpired window, in days counted from now.
        /// </summary>
        private const int DaysForSoonExpirationCheck = 30;

        /// <summary>
        /// An empty array gives Undefined; otherwise the result is ValidTo when every license has
        /// an end date, and Unlimited when any license lacks one.
        /// </summary>
        public LicensingValidityType GetValidity(ILicenseModel[] licenseModels)
        {
            if (licenseModels.Any())
            {
                var validity = this.GetLatestValidity(licenseModels);
                
                if (validity.HasValue)
                {
                    return LicensingValidityType.ValidTo;
                }

                return LicensingValidityType.Unlimited;
            }

            return LicensingValidityType.Undefined;
        }

        public LicensingStatusType GetStatus(ILicenseModel[] licenseModels)
        {
            if (((IEnumerable)licenseModels).Any())
            {
                return this.GetStatusByCheckingValidTo(licenseModels);
            }
            else
            {
                return LicensingStatusType.NotExisting;
            }
        }

        /// <summary>
        /// A usageCount of zero or less returns Unlimited without looking at the licenses, even
        /// when the array is empty.
        /// </summary>
        public LicensingStatusType GetStatus(ILicenseModel[] licenseModels, int usageCount)
        {
            if (usageCount <= 0)
            {
                return LicensingStatusType.Unlimited;
            }

            if (((IEnumerable)licenseModels).Any())
            {
                return this.GetStatusByCheckingValidTo(licenseModels);
            }
            else
            {
                return LicensingStatusType.NotExisting;
            }
        }

        public DateTime? GetLatestValidity(ILicenseModel[] licenseModels)
        {
            // A single license without ValidTo makes the whole set count as having no latest date,
            // so GetValidity reports Unlimited and status checks report Valid. An empty array yields
            // null from Max.
            if (licenseModels.Any(license => !license.ValidTo.HasValue))
            {
                return null;
            }

            // Example: end dates of the 5th and the 20th give the 20th.
            return licenseModels.Select(license => license.ValidTo).Max();
        }

        /// <summary>
        /// Example with today as the 1st of a 31-day month: an end date of yesterday gives Expired,
        /// today through the 31st gives SoonExpired, and any later date or no date gives Valid.
        /// </summary>
        public LicensingStatusType GetStatusByCheckingValidTo(ILicenseModel[] licenseModels)
        {
            var validTo = this.GetLatestValidity(licenseModels);

            if (validTo.HasValue)
            {
                if (validTo < DateTime.Now.Date)
                {
                    //
                    // today is later than valid to
                    //
                    return LicensingStatusType.Expired;
                }

                if (validTo <= DateTime.Now.AddDays(DaysForSoonExpirationCheck).Date)
                {
                    return LicensingStatusType.SoonExpired;
                }
            }

            return LicensingStatusType.Valid;
        }
    }
}
