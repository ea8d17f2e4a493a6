/*
 * Creates catalog view models by forwarding each Create call to one of the creator delegates
 * supplied through the constructor. Every result is returned as ICatalogItemViewModel. The only
 * decision made here is whether an Alarm grouping gets the dedicated alarm grouping view model or
 * the generic one. The factory keeps no state beyond the delegates, so calls can be made in any
 * order and each call produces whatever its delegate returns.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Universal.Collections;

    public class DeviceCatalogItemViewModelFactory : IDeviceCatalogItemViewModelFactory
    {
        /// <summary>
        /// The two grouping delegates share one signature. The alarm one is used only by
        /// CreateGroupingItem, for the Alarm grouping when special alarm grouping is requested.
        /// </summary>
        private readonly Func<DeviceCatalogContext, DeviceCatalogGrouping, IObservableCollection<ICatalogItemViewModel>, ICatalogGroupingItemViewModel>
            catalogGroupingItemViewModelCreator;

        private readonly Func<DeviceCatalogContext, DeviceCatalogGrouping, IObservableCollection<ICatalogItemViewModel>, ICatalogAlarmGroupingItemViewModel>
            catalogAlarmGroupingItemViewModelCreator;

        /// <summary>
        /// Takes the system type and the child items that the expander shows.
        /// </summary>
        private readonly Func<SystemTypeEnum, IObservableCollection<ICatalogItemViewModel>, ICatalogExpanderItemViewModel> catalogExpanderItemViewModelCreator;
        private readonly Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemViewModelCreator;
        private readonly Func<IPackageAlarmComponentModel, IDeviceAlarmComponentViewModel> alarmComponentCatalogItemViewModelCreator;
        private readonly Func<IPackageComponentModel, IDeviceGenericComponentViewModel> componentCatalogItemViewModelCreator;
        private readonly Func<IPackageComponentModel, IPackageSubComponentModel, IDeviceSubComponentViewModel> subComponentCatalogItemViewModelCreator;
        /// <summary>
        /// Its second argument is a SystemTypeEnum. The function creator inside
        /// DeviceCatalogItemViewModel takes an IIdObject instead, so the two delegates are not
        /// interchangeable.
        /// </summary>
        private readonly Func<IPackageFunctionChannelModel, SystemTypeEnum, int?, IDeviceFunctionViewModel> functionCatalogItemViewModelCreator;

        public DeviceCatalogItemViewModelFactory(
            Func<DeviceCatalogContext, DeviceCatalogGrouping, IObservableCollection<ICatalogItemViewModel>, ICatalogGroupingItemViewModel> catalogGroupingItemViewModelCreator,
            Func<DeviceCatalogContext, DeviceCatalogGrouping, IObservableCollection<ICatalogItemViewModel>, ICatalogAlarmGroupingItemViewModel> catalogAlarmGroupingItemViewModelCreator,
            Func<SystemTypeEnum, IObservableCollection<ICatalogItemViewModel>, ICatalogExpanderItemViewModel> catalogExpanderItemViewModelCreator,
            Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemViewModelCreator,
            Func<IPackageAlarmComponentModel, IDeviceAlarmComponentViewModel> alarmComponentCatalogItemViewModelCreator,
            Func<IPackageComponentModel, IDeviceGenericComponentViewModel> componentCatalogItemViewModelCreator,
            Func<IPackageComponentModel, IPackageSubComponentModel, IDeviceSubComponentViewModel> subComponentCatalogItemViewModelCreator,
            Func<IPackageFunctionChannelModel, SystemTypeEnum, int?, IDeviceFunctionViewModel> functionCatalogItemViewModelCreator)
        {
            this.catalogGroupingItemViewModelCreator = catalogGroupingItemViewModelCreator;
            this.catalogExpanderItemViewModelCreator = catalogExpanderItemViewModelCreator;
            this.catalogAlarmGroupingItemViewModelCreator = catalogAlarmGroupingItemViewModelCreator;
            this.deviceCatalogItemViewModelCreator = deviceCatalogItemViewModelCreator;
            this.alarmComponentCatalogItemViewModelCreator = alarmComponentCatalogItemViewModelCreator;
            this.componentCatalogItemViewModelCreator = componentCatalogItemViewModelCreator;
            this.subComponentCatalogItemViewModelCreator = subComponentCatalogItemViewModelCreator;
            this.functionCatalogItemViewModelCreator = functionCatalogItemViewModelCreator;
        }

        /// <summary>
        /// specialAlarmGrouping defaults to true, so Alarm gets the alarm grouping view model
        /// unless a caller passes false. Every other grouping always goes to the generic grouping
        /// creator.
        /// </summary>
        public ICatalogItemViewModel CreateGroupingItem(DeviceCatalogContext catalogContext, DeviceCatalogGrouping grouping, IObservableCollection<ICatalogItemViewModel> systemSpecificCatalogItems, bool specialAlarmGrouping = true)
        {
            if (specialAlarmGrouping && grouping == DeviceCatalogGrouping.Alarm)
            {
                // Passes the constant Alarm, which equals grouping on this path.
                return this.catalogAlarmGroupingItemViewModelCreator(catalogContext, DeviceCatalogGrouping.Alarm, systemSpecificCatalogItems);
            }

            return this.catalogGroupingItemViewModelCreator(catalogContext, grouping, systemSpecificCatalogItems);
        }

        public ICatalogItemViewModel CreateExpanderItem(SystemTypeEnum systemType, IObservableCollection<ICatalogItemViewModel> childCatalogItems)
        {
            return this.catalogExpanderItemViewModelCreator(systemType, childCatalogItems);
        }

        public ICatalogItemViewModel CreateDeviceItem(IPackageDeviceModel deviceModel)
        {
            return this.deviceCatalogItemViewModelCreator(deviceModel);
        }

        public ICatalogItemViewModel CreateAlarmComponentItem(IPackageAlarmComponentModel componentModel)
        {
            return this.alarmComponentCatalogItemViewModelCreator(componentModel);
        }

        public ICatalogItemViewModel CreateGenericComponentItem(IPackageComponentModel componentModel)
        {
            return this.componentCatalogItemViewModelCreator(componentModel);
        }

        /// <summary>
        /// The sub component view model receives both its parent component model and the sub
        /// component model.
        /// </summary>
        public ICatalogItemViewModel CreateSubGenericComponentItem(IPackageComponentModel componentModel, IPackageSubComponentModel subComponentModel)
        {
            return this.subComponentCatalogItemViewModelCreator(componentModel, subComponentModel);
        }

        /// <summary>
        /// treeLevel defaults to 0, not null. Only an explicit null reaches the creator as null;
        /// otherwise the value is forwarded unchanged.
        /// </summary>
        public ICatalogItemViewModel CreateFunctionItem(IPackageFunctionChannelModel functionModel, SystemTypeEnum systemType, int? treeLevel = 0)
        {
            return this.functionCatalogItemViewModelCreator(functionModel, systemType, treeLevel);
        }
    }
}
