/*
 * Builds catalog entries of several kinds (groupings, devices, alarm and generic components,
 * sub-components, functions and expanders), all returned as ICatalogItemViewModel so they can
 * share one list.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceCatalogItemViewModelFactory
    {
        /// <summary>
        /// When omitted, specialAlarmGrouping is true, and the grouping receives the caller's
        /// observable collection of system-specific items.
        /// </summary>
        ICatalogItemViewModel CreateGroupingItem(DeviceCatalogContext catalogContext, DeviceCatalogGrouping grouping,
            IObservableCollection<ICatalogItemViewModel> systemSpecificCatalogItems, bool specialAlarmGrouping = true);

        ICatalogItemViewModel CreateDeviceItem(IPackageDeviceModel deviceModel);

        ICatalogItemViewModel CreateAlarmComponentItem(IPackageAlarmComponentModel componentModel);

        ICatalogItemViewModel CreateGenericComponentItem(IPackageComponentModel componentModel);

        ICatalogItemViewModel CreateSubGenericComponentItem(IPackageComponentModel componentModel, IPackageSubComponentModel subComponentModel);

        /// <summary>
        /// treeLevel is nullable and defaults to 2, so omitting it gives level 2 while null must be
        /// passed explicitly.
        /// </summary>
        ICatalogItemViewModel CreateFunctionItem(IPackageFunctionChannelModel functionModel, SystemTypeEnum systemType, int? treeLevel = 2);

        ICatalogItemViewModel CreateExpanderItem(SystemTypeEnum systemType, IObservableCollection<ICatalogItemViewModel> systemSpecificCatalogItems);
    }
}
