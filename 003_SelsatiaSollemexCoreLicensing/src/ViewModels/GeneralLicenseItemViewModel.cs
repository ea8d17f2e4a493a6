/*
 * Builds the display data for a general license row of a device: the constructor stores the
 * information provider, and InitProperties fills the shared properties, then takes the name and
 * author straight from the first license model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    /// <inheritdoc />
    public class GeneralLicenseItemViewModel : LicenseItemViewModelBase, IGeneralLicenseItemViewModel
    {
        private readonly IGeneralLicenseInformationProvider informationProvider;
        
        public GeneralLicenseItemViewModel(
            IPhysicalDeviceModel deviceModel,
            ILicenseModel[] licenseModels,
            IGeneralLicenseInformationProvider informationProvider,
            ILicenseItemHelper licenseItemHelper,
            IProjectDevicePackageCollection projectDevicePackageCollection, Lazy<ILicenseService> licenseService) 
            : base(licenseService, projectDevicePackageCollection, licenseItemHelper, deviceModel, licenseModels)
        {
            this.informationProvider = informationProvider;
            // Called after the provider field is assigned, since InitProperties reads it.
            InitProperties();
        }

        private void InitProperties()
        {
            var informationResult = informationProvider.GetLicenseInformation(DeviceModel, LicenseModels);

            InitializeCommonProperties(informationResult);
            
            ValidityToolTip = Validity;
            // Unlike the device feature row, no localized name or author fallback is applied; with
            // an empty model array, Name and Author stay null.
            Name = LicenseModels.FirstOrDefault()?.Feature;
            FurtherInfo = string.Empty;
            Author = LicenseModels.FirstOrDefault()?.Vendor;
        }
    }
}
