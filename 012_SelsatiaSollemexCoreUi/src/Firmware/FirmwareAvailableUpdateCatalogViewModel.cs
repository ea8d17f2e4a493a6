/*
 * Builds the catalog entry for a firmware package that may be offered as an update and decides
 * whether the user can select it. The constructor resolves the package's device type and runs
 * EvaluateErrors, which records at most one reason against the update. It then sets HintText to
 * that reason, or to text from the hint factory when the reason is null or absent. IsSelectable is
 * true only while the error list is empty.
 */
namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    using Contracts;
    using Contracts.Device;
    using Contracts.DevicePackage;
    using Contracts.Package;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class FirmwareAvailableUpdateCatalogViewModel : FirmwareUpdateCatalogViewModelBase, IFirmwareAvailableUpdateCatalogViewModel
    {
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IHintFactory hintFactory;
        private readonly IDeviceVersionValidator deviceVersionValidator;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        /// <summary>
        /// Holds at most one entry. A null entry still makes the package unselectable but leaves
        /// the hint text to the factory.
        /// </summary>
        private readonly ICollection<string> errors = new List<string>();
        /// <summary>
        /// Cleared only on a revision mismatch; its value is passed to the hint factory.
        /// </summary>
        private bool checkForObvobexMinVersion = true;

        public FirmwareAvailableUpdateCatalogViewModel(
            IPackageInformation model,
            Version currentDeviceVersion,
            IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator,
            Func<string, IDeviceType> createDeviceType,
            IDevicesCollectionProvider devicesCollectionProvider,
            IPackageDisplayInformationService packageDisplayInformationService,
            IHintFactory hintFactory,
            IDeviceVersionValidator deviceVersionValidator,
            IObvobexConfigurationValidator obvobexConfigurationValidator)
            : base(model, firmwareVersionRangeCalculator, packageDisplayInformationService)
        {
            this.createDeviceType = createDeviceType;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.hintFactory = hintFactory;
            this.deviceVersionValidator = deviceVersionValidator;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;

            var deviceType = createDeviceType?.Invoke(model?.Type);

            EvaluateErrors(currentDeviceVersion, deviceType);

            // FirstOrDefault returns null both for an empty list and for a null entry, so in
            // either case the factory supplies the hint.
            HintText =
                this.errors.FirstOrDefault() ??
                hintFactory?.Create(this, checkForObvobexMinVersion);
        }

        public override bool IsSelectable => !this.HasErrors;

        public bool HasErrors => this.errors.Any();

        /// <summary>
        /// The checks run in a fixed order and the first failure ends evaluation, so the stored
        /// reason is the earliest one that applies. A missing validator does not block the update.
        /// </summary>
        private void EvaluateErrors(Version currentDeviceVersion, IDeviceType deviceType)
        {
            if (this.deviceVersionValidator?.Validate(Model) == false)
            {
                this.errors.Add(Resources.FirmwareUpdateUnavailableOlderObvobexVersion);
                return;
            }

            if (this.CurrentProjectHasDeviceWithRevisionMismatch(deviceType))
            {
                // A null reason still counts as an error; the text shown comes from the hint
                // factory.
                this.errors.Add(null);
                this.checkForObvobexMinVersion = false;
                return;
            }

            if (this.obvobexConfigurationValidator?.ShouldShowValid(Model) == false)
            {
                this.errors.Add(null);
                return;
            }

            if (currentDeviceVersion == FirmwareVersion)
            {
                this.errors.Add(Resources.FirmwareUpdateUnavailableInUse);
                return;
            }

            // For example, a device on 2.1 offered firmware 2.0 gets the downgrade reason, while
            // 2.1 offered 2.1 has already stopped at the in-use check.
            if (currentDeviceVersion > FirmwareVersion)
            {
                this.errors.Add(Resources.FirmwareUpdateUnavailableDowngrade);
            }
        }

        private bool CurrentProjectHasDeviceWithRevisionMismatch(IDeviceType deviceType)
        {
            // Selects the project's physical devices whose type has the same main type as the
            // package's device type.
            var devices = this.devicesCollectionProvider?.GetPhysicalDevicesBy(
                pd => this.createDeviceType.Invoke(pd.Type).MainType == deviceType.MainType);

            if (devices == null)
            {
                return false;
            }

            // True when any of those devices has a revision different from the package's. No
            // matching devices, or no provider, gives false.
            return devices.Any(device => this.createDeviceType.Invoke(device.Type).Revision != deviceType.Revision);
        }
    }
}
