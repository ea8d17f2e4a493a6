/*
 * Catalog entry for one firmware package offered to a device item. It builds device types for the
 * package and the item through createDeviceType. A matching main type marks the entry as
 * compatible, and a matching full type marks it as selectable. The hint text is created from this
 * instance after both flags are set.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    internal class FirmwareUpdateCatalogViewModel : FirmwareUpdateCatalogViewModelBase
    {
        public FirmwareUpdateCatalogViewModel(IPackageInformation model, IFirmwareUpdateItemModel parentFirmwareUpdateItemModel, IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator, Func<string, IDeviceType> createDeviceType, IPackageDisplayInformationService packageDisplayInformationService, IHintFactory hintFactory)
            : base(model, firmwareVersionRangeCalculator, packageDisplayInformationService)
        {
            // All calls here are null-conditional. If the factory or both type strings yield null
            // types, both comparisons compare null with null and come out true.
            var deviceType = createDeviceType?.Invoke(model?.Type);
            var parentDeviceType = createDeviceType?.Invoke(parentFirmwareUpdateItemModel?.Type);

            IsCompatible = deviceType?.MainType == parentDeviceType?.MainType;
            IsSelectable = deviceType?.FullType == parentDeviceType?.FullType;

            // Called last so that the hint factory can read IsCompatible and IsSelectable.
            HintText = hintFactory?.Create(this);
        }

        /// <summary>
        /// Get-only, so it is fixed by the constructor for the life of the entry.
        /// </summary>
        public override bool IsSelectable { get; }
    }
}
