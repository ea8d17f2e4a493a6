/*
 * Wraps one discovered device as a row in the firmware update list. It copies the device's
 * identity fields and keeps the address, name, firmware version and hardware version in step with
 * the device through property observers. IsUpdateable is recomputed whenever FirmwareVersion,
 * Progress or TargetPackage changes. A running progress forces it to false; otherwise it is true
 * only when a target package exists whose version differs from the current one. Replacing Status
 * raises a change for HasError so that bindings refresh.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Models
{
    public class FirmwareUpdateItemModel : NotifyBindableBase, IFirmwareUpdateItemModel
    {
        private IFirmwareUpdateStatus firmwareUpdateStatus = new FirmwareUpdateStatus();
        private IProgress progress;

        public FirmwareUpdateItemModel(IDiscoveredDeviceModel discoveredDeviceModel, IProductInformationService productInformationService)
        {
            // Runs before ProductInformation is read for ProductName, so whatever it sets on the
            // device model during the call is picked up. A null service skips the fetch.
            productInformationService?.FetchProductInformation(discoveredDeviceModel);

            DiscoveredDeviceModel = discoveredDeviceModel;

            IpAddress = discoveredDeviceModel.Address;
            // The observer is registered with this instance and copies the device's new Address
            // into IpAddress whenever it changes. The observers for name, firmware and hardware
            // version below follow the same pattern.
            Universal.Helper.PropertyObserverFactory.CreateStatic(discoveredDeviceModel, () => discoveredDeviceModel.Address, _ => IpAddress = discoveredDeviceModel.Address).Register(this);

            // Read once with no observer, so it is null when the device has no product information
            // and later changes are not followed.
            ProductName = discoveredDeviceModel.ProductInformation?.ProductName;

            DeviceName = discoveredDeviceModel.EntityName;
            Universal.Helper.PropertyObserverFactory.CreateStatic(discoveredDeviceModel, () => discoveredDeviceModel.EntityName, _ => DeviceName = discoveredDeviceModel.EntityName).Register(this);

            FirmwareVersion = discoveredDeviceModel.FirmwareVersion;
            Universal.Helper.PropertyObserverFactory.CreateStatic(discoveredDeviceModel, () => discoveredDeviceModel.FirmwareVersion, _ => FirmwareVersion = discoveredDeviceModel.FirmwareVersion).Register(this);

            HardwareVersion = discoveredDeviceModel.HardwareVersion;
            Universal.Helper.PropertyObserverFactory.CreateStatic(discoveredDeviceModel, () => discoveredDeviceModel.HardwareVersion, _ => HardwareVersion = discoveredDeviceModel.HardwareVersion).Register(this);

            // Type, MacAddress and DeviceId are copied once; the device's later changes to them
            // are not tracked.
            Type = discoveredDeviceModel.Type;

            MacAddress = discoveredDeviceModel.MacAddress;
            DeviceId = discoveredDeviceModel.Uid;

        }

        /// <summary>
        /// Built on each read and needs a non-null IpAddress.
        /// </summary>
        public string IpAddressString => IpAddress.ToString();

        public IPAddress IpAddress { get; set; }

        public string ProductName { get; set; }

        public string DeviceName
        {
            get => Get<string>();
            set => Set(value);
        }

        public Version FirmwareVersion
        {
            get => Get<Version>();
            set
            {
                // The value is stored first because RecalculateIsUpdateableState compares against
                // FirmwareVersion. FirmwareVersionShort has no storage of its own, so its change
                // is raised here.
                Set(value);
                IsUpdateable = RecalculateIsUpdateableState();
                RaisePropertyChanged(() => FirmwareVersionShort);
            }
        }

        public string FirmwareVersionShort => FirmwareVersion.ToShortString();

        public string HardwareVersion { get; set; }

        public string Type { get; set; }

        public string MacAddress { get; }

        public string DeviceId { get; }

        public bool IsUpdateable
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasError => Status.HasError;

        /// <summary>
        /// Starts as a fresh FirmwareUpdateStatus, and the setter rejects null, so HasError can
        /// always dereference Status.
        /// </summary>
        public IFirmwareUpdateStatus Status
        {
            get => firmwareUpdateStatus;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                firmwareUpdateStatus = value;
                RaisePropertyChanged(() => HasError);
            }
        }

        public IProgress Progress
        {
            get => progress;
            set
            {
                // Stored before recalculating, since the recalculation reads Progress.IsRunning.
                progress = value;
                IsUpdateable = RecalculateIsUpdateableState();
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public Task Worker { get; set; }

        public IPackageInformation TargetPackage
        {
            get => Get<IPackageInformation>();
            set
            {
                Set(value);
                IsUpdateable = RecalculateIsUpdateableState();
            }
        }

        public IDiscoveredDeviceModel DiscoveredDeviceModel { get; set; }

        public bool TargetFirmwareMatchesCurrentFirmware
        {
            get
            {
                // Only the three-segment string forms are compared. With no target package the
                // target string is null, and Equals returns false.
                var firmware = FirmwareVersion.ToThreeSegmentsVersionString();
                var firmwareVersionTarget = TargetPackage?.FirmwareVersion.ToThreeSegmentsVersionString();

                return firmware.Equals(firmwareVersionTarget);
            }
        }

        public override string ToString()
        {
            // Shows "not set" when no target package is chosen.
            var firmwareVersion = TargetPackage?.FirmwareVersion.ToShortString() ?? "not set";
            return $"[{Type}],[{MacAddress}],[{IpAddress}],[{DeviceId}],[Src-Version:{FirmwareVersion}],[Target-Version:{firmwareVersion}]";
        }

        /// <summary>
        /// For example, with no running progress, a current version of 1.0 and a target of 2.0 give
        /// true. Equal versions give false, and a missing target gives false.
        /// </summary>
        private bool RecalculateIsUpdateableState()
        {
            if (Progress != null && Progress.IsRunning)
            {
                return false;
            }

            return TargetPackage != null && TargetPackage.FirmwareVersion != FirmwareVersion;
        }
    }
}
