/*
 * Abstract view model for one license row tied to a physical device. It stores the device and its
 * license models and exposes bindable texts that derived classes fill. It also builds a grouping
 * entry whose command asks the license service to add licenses from the device. The command's
 * enablement and its tooltip are fixed once, in the constructor, from whether the device is paired
 * and whether its package reports license support.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public abstract class LicenseItemViewModelBase : NotifyBindableBase, ILicenseItemViewModel
    {
        /// <summary>
        /// The service is lazy, so it is resolved only when the command first executes.
        /// </summary>
        private readonly Lazy<ILicenseService> licenseService;
        private readonly ILicenseItemHelper licenseItemHelper;

        protected LicenseItemViewModelBase(
            Lazy<ILicenseService> licenseService,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            ILicenseItemHelper licenseItemHelper,
            IPhysicalDeviceModel deviceModel,
            ILicenseModel[] licenseModels)
        {
            this.licenseService = licenseService;
            this.licenseItemHelper = licenseItemHelper;

            // DeviceModel and LicenseModels must be assigned before CreateGroupingInfo runs. That
            // method reads this.DeviceModel, and reads this.LicenseModels through Mac.
            this.DeviceModel = deviceModel;
            this.LicenseModels = licenseModels;

            this.GroupingInfo = this.CreateGroupingInfo(projectDevicePackageCollection, deviceModel);
        }

        /// <summary>
        /// Returns the MAC of the first license model, or null when the array is empty. A null
        /// array throws.
        /// </summary>
        public MacAddress Mac => this.LicenseModels.FirstOrDefault()?.Mac;

        public string Validity
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public string Name
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public string FurtherInfo
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public string Author
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public string ValidityToolTip
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public string Status
        {
            get => this.Get<string>();
            protected set => this.Set(value);
        }

        public bool IsStatusHighlighted
        {
            get => this.Get<bool>();
            protected set => this.Set(value);
        }

        public IPhysicalDeviceModel DeviceModel { get; }

        public IGroupingNameWithCommand GroupingInfo { get; }

        protected ILicenseModel[] LicenseModels { get; }

        /// <summary>
        /// Derived classes call this once they hold a license result. Validity, status and
        /// highlight are all derived from that same result by the helper.
        /// </summary>
        protected void InitializeCommonProperties(ILicenseInformationResult licenseInformationResult)
        {
            this.Validity = this.licenseItemHelper.GetValidityFromResult(licenseInformationResult);
            this.Status = this.licenseItemHelper.GetStatusFromResult(licenseInformationResult);
            this.IsStatusHighlighted = this.licenseItemHelper.GetStatusHighlighted(licenseInformationResult);
        }

        private void GetLicensesOnline(IPhysicalDeviceModel physicalDeviceModel)
        {
            this.licenseService.Value.AddLicensesFromDeviceAndShowNotifier(physicalDeviceModel);
        }

        private IGroupingNameWithCommand CreateGroupingInfo(IProjectDevicePackageCollection projectDevicePackageCollection, IPhysicalDeviceModel deviceModel = null)
        {
            // A device counts as paired when its DeviceId is non-empty. A null deviceModel counts
            // as unpaired.
            var deviceIsPaired = !string.IsNullOrEmpty(deviceModel?.DeviceId);
            // Any missing link yields false through the null-conditional chain: no package entry,
            // no Features, or no LicenseSupport feature.
            var deviceSupportsLicenses = projectDevicePackageCollection[deviceModel?.PackageId]?.Features?[FeatureEnum.LicenseSupport]?.Available ?? false;

            // Without a device, the command does nothing and can never execute. With a device,
            // CanExecute uses the two booleans captured here, so later pairing or package changes
            // are not reflected.
            var command = deviceModel != null
                ? new RelayCommand(
                    param =>
                    {
                        this.GetLicensesOnline(deviceModel);
                    },
                    obj => deviceIsPaired & deviceSupportsLicenses)
                : new RelayCommand(
                    obj => { },
                    obj => false);

            // An unsupported device takes precedence over an unpaired one. For example, an
            // unpaired device without license support shows the unsupported tooltip.
            var toolTip = !deviceSupportsLicenses
                ? Resources.Resources.LicensesManagerRequestFromUnsupportedDeviceToolTip
                : !deviceIsPaired
                    ? Resources.Resources.LicensesManagerRequestFromUnpairedDeviceToolTip
                    : Resources.Resources.LicensesManagerRequestFromDeviceToolTip;

            // Uses the stored DeviceModel rather than the parameter; the constructor passes the
            // same object for both.
            return this.licenseItemHelper.GetGroupingInfo(this.DeviceModel, this.Mac, command, toolTip);
        }
    }
}
