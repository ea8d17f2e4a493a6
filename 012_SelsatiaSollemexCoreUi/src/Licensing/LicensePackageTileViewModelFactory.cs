/*
 * Produces the license package tiles for a device, one for the M package and then one for the L
 * package, through the injected creation delegate.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
    public class LicensePackageTileViewModelFactory : ILicensePackageTileViewModelFactory
    {
        private const string X1LicensePackageIdM = "x1_package_m";
        private const string X1LicensePackageIdL = "x1_package_l";

        private readonly Func<IPhysicalDeviceModel, string, ILicensePackageTileViewModel> createLicensePackageTileViewModel;

        public LicensePackageTileViewModelFactory(Func<IPhysicalDeviceModel, string, ILicensePackageTileViewModel> createLicensePackageTileViewModel)
        {
            this.createLicensePackageTileViewModel = createLicensePackageTileViewModel;
        }

        public IEnumerable<ILicensePackageTileViewModel> GetViewModels(IPhysicalDeviceModel device)
        {
            // GetViewModels is an iterator: the delegate runs only while the sequence is
            // enumerated, and each enumeration calls it again and yields fresh tiles.
            yield return CreatePackage(device, X1LicensePackageIdM);
            yield return CreatePackage(device, X1LicensePackageIdL);
        }

        private ILicensePackageTileViewModel CreatePackage(IPhysicalDeviceModel device, string licensePackageId)
        {
            return createLicensePackageTileViewModel.Invoke(device, licensePackageId);
        }
    }
}
